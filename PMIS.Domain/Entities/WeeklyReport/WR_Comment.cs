/*
 * Maps per-section comments on a weekly report to WR_Comment. It holds a comment text for each of
 * the contractor, executor, deputy and MC roles, and a seen marker for the first three.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.WeeklyReport
{
    [Table("WR_Comment")]
    public class WR_Comment
    {
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        [Column("WRCommentID")]
        public int ID { get; set; }
        public int? WeeklyReportID { get; set; }
        public int? SectionID { get; set; }
        public string ContractorComment { get; set; }
        public string ExecutorComment { get; set; }
        /// <summary>
        /// The seen markers are nullable ints, not bools, and MCComment has no matching marker.
        /// </summary>
        public int? ContractorSeen { get; set; }
        public int? ExecutorSeen { get; set; }
        public int? DeputySeen { get; set; }
        public string DeputyComment { get; set; }
        public string MCComment { get; set; }
        public virtual BaseTable.Section Section { get; set; }

        public virtual WeeklyReport WeeklyReport { get; set; }
    }
}
