using PMIS.Domain.Entities.BaseTable;
using System;
using System.Linq;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Infrastructure.ViewModels.ProjectInfo;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using PMIS.Infrastructure;

namespace PMIS.Domain.Repository.ProjectInfo
{
    public class RepositoryWorkPackage : IRepositoryWorkPackage
    {
        protected readonly PMISDBContext Context;

        public RepositoryWorkPackage(PMISDBContext context)
        {
            Context = context;
        }

        public bool CheckWorkPackageNoNotDefine(string WPNo, int WorkPackageTypeID, int ProjectID)
        {
            var isWBS = Context.WorkPackageTypes.Where(x => x.ID == WorkPackageTypeID).FirstOrDefault().IsWbs.Value;


            return Context.WorkPackages.Where(w =>
            w.ProjectID == ProjectID &&
            w.WorkPackageNo == WPNo &&
            w.WorkPackageType.IsWbs == isWBS)
            .FirstOrDefault() == null;
        }

        public WorkPackage GetByGUID(Guid GUID)
        {
            return Context.WorkPackages.Where(w => w.GUID == GUID).FirstOrDefault();
        }

    }
}
