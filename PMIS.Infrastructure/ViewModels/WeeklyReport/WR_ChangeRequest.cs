/*
 * Holds one change-request row of a weekly report, tied by optional IDs to the report and a work
 * package.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.WeeklyReport
{
    public class WR_ChangeRequest
    {
        public int ID { get; set; }
        public int? WeeklyReportID { get; set; }
        public int? WorkPackageID { get; set; }
        public string ChangeDescription { get; set; }
        public string ChangeDocNo { get; set; }
        /// <summary>
        /// ChangeDocDate and ChangeDocShamsiDate are separate plain properties, so a caller must
        /// set both; nothing here keeps them in step.
        /// </summary>
        public DateTime? ChangeDocDate { get; set; }
        public string ChangeDocShamsiDate { get; set; }
        public decimal? ChangeAmount { get; set; }
        public bool? ChangeAmountDir { get; set; }
        public int? ChangeDuration { get; set; }
        public bool? ChangeDurationDir { get; set; }
        public int? ChangeStatusTypeID { get; set; }
        public string Comment { get; set; }
    }
}
