/*
 * Holds one weekly report's indicator values: direct and indirect headcounts as nullable integers,
 * and delay, critical-task and order figures as nullable decimals.
 */
namespace PMIS.Infrastructure.ViewModels.WeeklyReport
{
    public class WR_KPI
    {
        public int ID { get; set; }
        public int? WeeklyReportID { get; set; }
        public int? DirectHR { get; set; }
        public int? InDirectHR { get; set; }
        public decimal? StartDelay { get; set; }
        public decimal? FinishDelay { get; set; }
        public decimal? CriticalTasksNo { get; set; }
        public decimal? CriticalTasksWg { get; set; }
        public decimal? InternalOrder { get; set; }
        public decimal? ExternalOrder { get; set; }
    }
}
