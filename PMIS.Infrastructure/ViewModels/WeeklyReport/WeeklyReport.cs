/*
 * Header of one weekly report: project, week and report numbers, the report date in both forms,
 * creation date, and executor and contractor approvals.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.WeeklyReport
{
    public class WeeklyReport
    {
        public int ID { get; set; }
        public Guid? GUID { get; set; }
        public int ProjectID { get; set; }
        public int? WeekNo { get; set; }
        public string WeeklyReportNo { get; set; }
        public DateTime? ReportDate { get; set; }
        public string ReportShamsiDate { get; set; }
        /// <summary>
        /// CreateDate and both approval dates are strings, not DateTime.
        /// </summary>
        public string CreateDate { get; set; }
        public bool? ExecutorApproved { get; set; }
        public string ExecutorApproveDate { get; set; }
        public bool? ContractorApproved { get; set; }
        public string ContractorApproveDate { get; set; }
    }
}
