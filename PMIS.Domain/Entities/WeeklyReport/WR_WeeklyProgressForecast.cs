/*
 * Maps a forecast progress value for one week number of a work package, as given in a weekly
 * report, to WR_WeeklyProgressForecast. Every field is nullable, so no link or value is required.
 */
using PMIS.Domain.Entities.ProjectInfo;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.WeeklyReport
{
    [Table("WR_WeeklyProgressForecast")]
    public class WR_WeeklyProgressForecast
    {
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        [Column("WR_WeeklyForecastID")]
        public int ID { get; set; }
        public int? WorkPackageID { get; set; }
        public int? WeeklyReportID { get; set; }
        public int? WeekNo { get; set; }
        public decimal? ForecastProgress { get; set; }
        public int? ForecastProgressVersion { get; set; }

        public virtual WeeklyReport WeeklyReport { get; set; }
        public virtual WorkPackage WorkPackage { get; set; }
    }
}
