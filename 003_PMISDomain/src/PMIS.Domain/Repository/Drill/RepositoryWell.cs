using Microsoft.EntityFrameworkCore;
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.Athuntication.AthunticationBaseTable;
using PMIS.Domain.Entities.Drill;
using PMIS.Domain.Entities.DrillBase;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Domain.Entities.WeeklyReport;
using PMIS.Domain.Infrastructure.ProjectInfraInfra.Services;
using PMIS.Domain.Repository.Athuntication.User;
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.Drill;
using PMIS.Infrastructure.ViewModels.ProjectInfoViewModel;
using System;
using System.Linq;

namespace PMIS.Domain.Repository.Drill
{
    public class RepositoryWell : IRepositoryWell
    {
        protected readonly PMISDBContext Context;
        public RepositoryWell(PMISDBContext context)
        {
            Context = context;
        }

        public Well GetByGUID(Guid GUID)
        {
            return Context.Wells.Where(w => w.GUID == GUID).FirstOrDefault();
        }



    }
}
