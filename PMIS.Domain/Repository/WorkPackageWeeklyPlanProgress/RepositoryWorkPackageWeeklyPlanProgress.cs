/*
 * Repository for grid rows of work package weekly plan progress, built on the database context
 * passed to its constructor.
 */
using PMIS.Infrastructure.ViewModels.WeeklyReport;
using System;
using System.Linq;
namespace PMIS.Domain.Repository.WorkPackageWeeklyPlanProgress
{
    public class RepositoryWorkPackageWeeklyPlanProgress : IRepositoryWorkPackageWeeklyPlanProgress
    {
        /// <summary>
        /// Protected, so derived repositories can query the same context.
        /// </summary>
        protected readonly PMISDBContext Context;
        public RepositoryWorkPackageWeeklyPlanProgress(PMISDBContext context)
        {
            this.Context = context;
        }
        public IQueryable<WorkPackageWeeklyPlanProgressForGrid> GetAllByProjectGUIDForGrid(Guid ProjectGUID, Guid WeeklyReportGUID, Guid UserGUID)
        {
            return null;
        }
    }
}
