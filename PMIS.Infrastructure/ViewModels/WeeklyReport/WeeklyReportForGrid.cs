/*
 * One grid row per week, listing actual and planned progress percentages for work packages and
 * WBS, report numbers and Shamsi date strings.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.WeeklyReport
{
    public class WeeklyReportForGrid
    {
        public Guid GUID { get; set; }
        public int WeekNo { get; set; }
        public string WeeklyReportNo { get; set; }
        public string ReportShamsiDate { get; set; }
        /// <summary>
        /// The percent fields are non-nullable decimals and read 0 when unset, the same as a real
        /// zero.
        /// </summary>
        public decimal WPActualProgressPercent { get; set; }
        public decimal WPPlanProgressPercent { get; set; }
        public decimal WBSActualProgressPercent { get; set; }
        public decimal WBSPlanProgressPercent { get; set; }
        public bool ReportExist { get; set; }
        public string ReportStartShamsiDate { get; set; }
        public string ReportEndShamsiDate { get; set; }
        public string ApprovedShamsiDate { get; set; }
        public string CreateDate { get; set; }
    }
}
