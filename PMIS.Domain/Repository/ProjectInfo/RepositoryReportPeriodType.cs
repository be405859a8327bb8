/*
 * Returns the report period type set on a project: it loads the project by GUID, reads the period
 * type whose ID matches the project's ReportPeriodTypeID, copies its ID, DayCount, isPersian and
 * Name into a new object, and returns null when no type matches.
 */
using System;
using System.Linq;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Infrastructure.ViewModels.BaseTable;

namespace PMIS.Domain.Repository.ProjectInfo
{
    public class RepositoryReportPeriodType : IRepositoryReportPeriodType
    {
        protected readonly PMISDBContext Context;

        public RepositoryReportPeriodType(PMISDBContext context)
        {
            Context = context;
        }

        public ReportPeriodType GetReportPeriodTypeByProjectGUID(Guid ProjectGUID)
        {
            var project = Context.Projects.Where(x => x.GUID == ProjectGUID).FirstOrDefault();

            return Context.ReportPeriodTypes
                .Where(reportPeriodTypes => reportPeriodTypes.ID == project.ReportPeriodTypeID)
                .Select(reportPeriodTypes => new ReportPeriodType
                {
                   ID=reportPeriodTypes.ID,
                   DayCount=reportPeriodTypes.DayCount,
                   isPersian=reportPeriodTypes.isPersian,
                   Name=reportPeriodTypes.Name
                })
                .FirstOrDefault();

        }
    }
}
