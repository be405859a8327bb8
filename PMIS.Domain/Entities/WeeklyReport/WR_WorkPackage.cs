/*
 * Maps a work package's weekly actual and forecast start and finish dates, in both date and Shamsi
 * form, to WR_WorkPackage. Each row also holds actual and forecast percent complete, a
 * MinActualPercent and a free-text SPIReasone.
 */
using PMIS.Domain.Entities.ProjectInfo;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.WeeklyReport
{
    [Table("WR_WorkPackage")]
    public class WR_WorkPackage
    {
        /// <summary>
        /// The key column is WR_WpActualDateID, a name that differs from both the class and the
        /// table.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        [Column("WR_WpActualDateID")]
        public int ID { get; set; }
        public int? WorkPackageID { get; set; }
        public int? WeeklyReportID { get; set; }
        [Column(TypeName = "date")]
        public DateTime? ActualStart { get; set; }
        [StringLength(10)]
        public string ActualShmasiStart { get; set; }
        [Column(TypeName = "date")]
        public DateTime? ActualFinish { get; set; }
        [StringLength(10)]
        public string ActualShmasiFinish { get; set; }
        [Column(TypeName = "date")]
        public DateTime? ForecastStart { get; set; }
        [StringLength(10)]
        public string ForecastShamsiStart { get; set; }
        [Column(TypeName = "date")]
        public DateTime? ForecastFinish { get; set; }
        [StringLength(10)]
        public string ForecastShmasiFinish { get; set; }
        public decimal? ActualPercentComplete { get; set; }
        /// <summary>
        /// MinActualPercent sits beside ActualPercentComplete, and nothing in this class compares
        /// them.
        /// </summary>
        public decimal? MinActualPercent { get; set; }
        /// <summary>
        /// No StringLength is declared, so this text has no declared limit.
        /// </summary>
        public string SPIReasone { get; set; }
        public decimal? ForecastPercentComplete { get; set; }
        public int? WrWpVersion { get; set; }
        public virtual WeeklyReport WeeklyReport { get; set; }
        public virtual WorkPackage WorkPackage { get; set; }
    }
}
