/*
 * Maps a critical task reported for a work package in a weekly report to WR_CriticalTask. Each row
 * holds the task's number, name and type, its baseline start and finish, actual start and finish,
 * a forecast finish and a percent complete. Each date is held twice, as a date-only column and as
 * a Shamsi string of at most ten characters, and nothing in this class keeps the pair in step.
 */
using PMIS.Domain.Entities.BaseTable;
using PMIS.Domain.Entities.ProjectInfo;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.WeeklyReport
{
    [Table("WR_CriticalTask")]
    public class WR_CriticalTask
    {
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        [Column("WR_CriticalTaskID")]
        public int ID { get; set; }
        /// <summary>
        /// Stored in the CriticalTaskGuid column; unlike ID, it has no DatabaseGenerated attribute
        /// here.
        /// </summary>
        [Column("CriticalTaskGuid")]
        public Guid GUID { get; set; }
        public int? WeeklyReportID { get; set; }
        public int? WorkPackageID { get; set; }
        [StringLength(50)]
        public string TaskNo { get; set; }
        [StringLength(350)]
        public string TaskName { get; set; }
        public int? CriticalTaskTypeID { get; set; }
        [Column(TypeName = "date")]
        public DateTime? BaslineTaskStart { get; set; }
        [StringLength(10)]
        public string BaslineTaskShamsiStart { get; set; }
        [Column(TypeName = "date")]
        public DateTime? BaslineTaskFinish { get; set; }
        [StringLength(10)]
        public string BaslineTaskShamsiFinish { get; set; }
        [Column(TypeName = "date")]
        public DateTime? ActualTaskStart { get; set; }
        [StringLength(10)]
        public string ActualTaskShamsiStart { get; set; }
        [Column(TypeName = "date")]
        public DateTime? ActualTaskFinish { get; set; }
        [StringLength(10)]
        public string ActualTaskShamsiFinish { get; set; }
        public decimal? TaskPercentComplete { get; set; }
        /// <summary>
        /// Only the finish is forecast; there is no forecast start field.
        /// </summary>
        [Column(TypeName = "date")]
        public DateTime? ForecastTaskFinish { get; set; }
        [StringLength(10)]
        public string ForecastTaskShamsiFinish { get; set; }
        public int? Version { get; set; }
        public virtual CriticalTaskType CriticalTaskType { get; set; }
        public virtual WeeklyReport WeeklyReport { get; set; }
        public virtual WorkPackage WorkPackage { get; set; }
    }
}
