/*
 * Summarises one weekly report of a project, with four nullable approval flags (executor,
 * contractor, MC, manager) where null is distinct from false.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.WeeklyReport
{
    public class WeeklyReportSummery
    {
        public Guid ProjectGUID { get; set; }
        public string ProjectName { get; set; }
        public string ReportShamsiDate { get; set; }
        public int? WeekNO { get; set; }
        public string WeeklyReportNO { get; set; }
        public bool? ExecutorApproved { get; set; }
        public bool? ContractorApproved { get; set; }
        public bool? MCApproved { get; set; }
        public bool? ManagerApproved { get; set; }
    }
}
