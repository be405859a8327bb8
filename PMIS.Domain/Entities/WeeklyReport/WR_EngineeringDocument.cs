/*
 * Maps weekly counts of engineering documents for a work package to WR_EngineeringDocument:
 * planned, sent, commented, approved and rejected, plus a remark of up to 350 characters.
 */
using PMIS.Domain.Entities.ProjectInfo;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.WeeklyReport
{
    [Table("WR_EngineeringDocument")]
    public class WR_EngineeringDocument
    {
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        [Column("WR_EngineeringDocumentID")]
        public int ID { get; set; }
        public int? WeeklyReportID { get; set; }
        public int? WorkPackageID { get; set; }
        /// <summary>
        /// Each count is a nullable int, so an unset count stays null rather than zero.
        /// </summary>
        public int? PlannedDocs { get; set; }
        public int? SentDocs { get; set; }
        public int? CommentedDocs { get; set; }
        public int? ApprovedDocs { get; set; }
        public int? RejectedDocs { get; set; }
        [StringLength(350)]
        public string Remark { get; set; }
        public virtual WeeklyReport WeeklyReport { get; set; }
        public virtual WorkPackage WorkPackage { get; set; }
    }
}
