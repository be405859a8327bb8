/*
 * Maps one weekly report's indicator values to WR_KPI. DirectHR and InDirectHR are nullable ints,
 * the delay, critical task and order figures are nullable decimals, and the only link is to the
 * WeeklyReport.
 */
using PMIS.Domain.Entities.Athuntication;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.WeeklyReport
{
    [Table("WR_KPI")]
    public class WR_KPI
    {
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        [Column("WR_KpiID")]
        public int ID { get; set; }
        /// <summary>
        /// WeeklyReportID is nullable, so a KPI row need not belong to a report.
        /// </summary>
        public int? WeeklyReportID { get; set; }
        public int? DirectHR { get; set; }
        public int? InDirectHR { get; set; }
        public decimal? StartDelay { get; set; }
        public decimal? FinishDelay { get; set; }
        public decimal? CriticalTasksNo { get; set; }
        public decimal? CriticalTasksWg { get; set; }
        public decimal? InternalOrder { get; set; }
        public decimal? ExternalOrder { get; set; }
        public virtual WeeklyReport WeeklyReport { get; set; }

    }
}
