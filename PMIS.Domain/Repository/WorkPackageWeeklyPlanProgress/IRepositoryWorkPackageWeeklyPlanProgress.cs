/*
 * Gives grid rows of work package weekly plan progress for a project, weekly report and user, as a
 * deferred query that callers can filter before it runs.
 */
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.WeeklyReport;
using System;
using System.Linq;

namespace PMIS.Domain.Repository.WorkPackageWeeklyPlanProgress
{
    public interface IRepositoryWorkPackageWeeklyPlanProgress
    {
        IQueryable<WorkPackageWeeklyPlanProgressForGrid> GetAllByProjectGUIDForGrid(Guid ProjectGUID, Guid WeeklyReportGUID, Guid UserGUID);
    }
}
