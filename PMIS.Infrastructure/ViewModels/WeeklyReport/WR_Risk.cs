/*
 * Holds one risk of a weekly report: its RBSID, type, probability and consequence IDs, response
 * text, status, description and version.
 */
namespace PMIS.Infrastructure.ViewModels.WeeklyReport
{
    public class WR_Risk
    {
        public int ID { get; set; }
        public int? WeeklyReportID { get; set; }
        public int? WorkPackageID { get; set; }
        public int? RBSID { get; set; }
        public int? RiskTypeID { get; set; }
        public int? RiskProbablityID { get; set; }
        public int? RiskConsequenceID { get; set; }
        public string RiskResponse { get; set; }
        public int? RiskStatusID { get; set; }
        public string RiskDescription { get; set; }
        public int? RiskVersion { get; set; }
    }
}
