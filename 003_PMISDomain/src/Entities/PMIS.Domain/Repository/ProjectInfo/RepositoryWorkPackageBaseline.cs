using Microsoft.EntityFrameworkCore;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Infrastructure.ViewModels.ProjectInfo;
using System.Linq;
using PMIS.Infrastructure.Enums;
using System.Data.SqlClient;
using PMIS.Infrastructure;
using DM = PMIS.Domain.Entities.ProjectInfo;
using VM = PMIS.Infrastructure.ViewModels.ProjectInfo;
namespace PMIS.Domain.Repository.ProjectInfo
{
    public class RepositoryWorkPackageBaseline : IRepositoryWorkPackageBaseline
    {
        protected readonly PMISDBContext Context;
        public RepositoryWorkPackageBaseline(PMISDBContext context)
        {
            Context = context;
        }

        public bool RemoveAllByWpBaselineNO(int ProjectID, int WpBaselineNo)
        {
            var WorkPackageBaselines = Context.WorkPackageBaselines;
            Context.WorkPackageBaselines.RemoveRange(WorkPackageBaselines.Join(Context.WorkPackages,
                                                                              WorkPackageBaseline => WorkPackageBaseline.WorkPackageID,
                                                                              WorkPackage => WorkPackage.ID,
                                                                              (WorkPackageBaseline, WorkPackage) =>
                                                                                                      new
                                                                                                      {
                                                                                                          WorkPackageBaseline,
                                                                                                          WorkPackage
                                                                                                      })
                                              .Where(t => t.WorkPackage.ProjectID == ProjectID && t.WorkPackageBaseline.WpBaselineNo == WpBaselineNo)
                                              .Select(t => t.WorkPackageBaseline)
            );
            return true;
        }
    }
}
