/*
 * Entity for the FinishDateEstimation table. It ties one work package in one weekly report to a
 * first estimate, a second estimate and a final estimate. Each estimate has a nullable week count,
 * a date column and a Shamsi date string of at most ten characters.
 */
using PMIS.Domain.Entities.ProjectInfo;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.WeeklyReport
{
    [Table("FinishDateEstimation")]
    public class FinishDateEstimation
    {
        /// <summary>
        /// Identity key generated by the database on insert and stored in the EstimationID column.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        [Column("EstimationID")]
        public int ID { get; set; }
        public int WeeklyReportID { get; set; }
        public int WorkPackageID { get; set; }
        public int? WeekEstimation1 { get; set; }

        public int? WeekEstimation2 { get; set; }
        public int? WeekFinalEstimation { get; set; }
        [Column(TypeName = "date")]
        public DateTime? Est1Date { get; set; }
        [StringLength(10)]
        public string Est1ShamsiDate { get; set; }


        [Column(TypeName = "date")]
        public DateTime? Est2Date { get; set; }
        [StringLength(10)]
        public string Est2ShamsiDate { get; set; }

        [Column(TypeName = "date")]
        public DateTime? FinalEstDate { get; set; }
        [StringLength(10)]
        public string FinalEstShamsiDate { get; set; }
        /// <summary>
        /// Nullable, so a row saved without a version keeps null here.
        /// </summary>
        public int? EstimationVersion { get; set; }



        //navigation property
        public virtual WeeklyReport WeeklyReport { get; set; }
        public virtual WorkPackage WorkPackage { get; set; }

    }
}
