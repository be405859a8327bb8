/*
 * Bundles the inputs for generating a project's report: the project key, start and end dates, a
 * period type id, a starting week number and an effective day.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.ProjectInfo
{
    public class GenerateProjectReportInfo
    {
        public Guid ProjectGUID { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }

        public int ReportPeriodTypeID { get; set; }
        public int StartWeekNO { get; set; }
        public int EffectiveDay { get; set; }

    }
}
