/*
 * Counts a work package's engineering documents for one weekly report by state (planned, sent,
 * commented, approved, rejected) with a free-text remark; nothing checks that the counts add up.
 */
namespace PMIS.Infrastructure.ViewModels.WeeklyReport
{
    public class WR_EngineeringDocument
    {
        public int ID { get; set; }
        public int? WeeklyReportID { get; set; }
        public int? WorkPackageID { get; set; }
        public int? PlannedDocs { get; set; }
        public int? SentDocs { get; set; }
        public int? CommentedDocs { get; set; }
        public int? ApprovedDocs { get; set; }
        public int? RejectedDocs { get; set; }
        public string Remark { get; set; }
    }
}
