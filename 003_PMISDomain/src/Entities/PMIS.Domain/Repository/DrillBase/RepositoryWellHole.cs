using Microsoft.EntityFrameworkCore;

using System;
using System.Linq;
using PMIS.Infrastructure;
using PMIS.Infrastructure.Enums;
using DM = PMIS.Domain.Entities.DrillBase;
using VM = PMIS.Infrastructure.ViewModels.SiteBase;

using PMIS.Domain.Entities.LogInfo;

namespace PMIS.Domain.Repository.DrillBase
{
    public class RepositoryWellHole : IRepositoryWellHole
    {
        protected readonly PMISDBContext Context;
        public RepositoryWellHole(PMISDBContext context)
        {
            Context = context;
        }
        public DM.WellHole GetByGUID(Guid GUID)
        {
            return Context.WellHoles.Where(w => w.GUID == GUID).FirstOrDefault();
        }
    }
}
