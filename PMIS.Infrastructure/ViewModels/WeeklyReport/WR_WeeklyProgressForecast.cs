/*
 * Stores a forecast progress value for one work package at one week number of a weekly report,
 * with a version.
 */
namespace PMIS.Infrastructure.ViewModels.WeeklyReport
{
    public class WR_WeeklyProgressForecast
    {
        public int ID { get; set; }
        public int? WorkPackageID { get; set; }
        public int? WeeklyReportID { get; set; }
        public int? WeekNo { get; set; }
        public decimal? ForecastProgress { get; set; }
        public int? ForecastProgressVersion { get; set; }
    }
}
