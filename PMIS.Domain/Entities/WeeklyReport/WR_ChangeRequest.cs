/*
 * Maps a change request raised in a weekly report for a work package to WR_ChangeRequest. Each row
 * holds the description, the change document's number and dates, and the cost and duration
 * changes, with a separate direction flag for each.
 */
using PMIS.Domain.Entities.BaseTable;
using PMIS.Domain.Entities.ProjectInfo;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.WeeklyReport
{
    [Table("WR_ChangeRequest")]
    public class WR_ChangeRequest
    {
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        [Column("WR_ChangeRequestID")]
        public int ID { get; set; }
        /// <summary>
        /// Both foreign keys are nullable, so a change request can exist without a report or a work
        /// package.
        /// </summary>
        public int? WeeklyReportID { get; set; }
        public int? WorkPackageID { get; set; }
        [StringLength(350)]
        public string ChangeDescription { get; set; }
        [StringLength(50)]
        public string ChangeDocNo { get; set; }
        [Column(TypeName = "date")]
        public DateTime? ChangeDocDate { get; set; }
        [StringLength(10)]
        public string ChangeDocShamsiDate { get; set; }
        public decimal? ChangeAmount { get; set; }
        /// <summary>
        /// Both Dir flags are nullable bools, so each has three states (true, false, unset), kept
        /// apart from the amount or duration it goes with.
        /// </summary>
        public bool? ChangeAmountDir { get; set; }
        public int? ChangeDuration { get; set; }
        public bool? ChangeDurationDir { get; set; }
        public int? ChangeStatusTypeID { get; set; }
        [StringLength(450)]
        public string Comment { get; set; }
        public virtual WeeklyReport WeeklyReport { get; set; }
        public virtual WorkPackage WorkPackage { get; set; }
    }
}
