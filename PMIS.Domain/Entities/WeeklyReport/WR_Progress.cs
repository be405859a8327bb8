/*
 * Maps planned and actual progress percentages at WBS and work package level to the prj schema
 * table WR_Progress. Each row links a ProjectReplan with a ProjectReport rather than with a
 * WeeklyReport.
 */
using PMIS.Domain.Entities.ProjectInfo;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.WeeklyReport
{
    [Table("WR_Progress", Schema = "prj")]
    public class WR_Progress
    {
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        [Column("WR_ProgressID")]
        public int ID { get; set; }
        /// <summary>
        /// All fields are non-nullable, so both links are required and an unset percent is zero.
        /// </summary>
        public int ProjectReplanID { get; set; }
        public int ProjectReportID { get; set; }
        public decimal WBSActualProgressPercent { get; set; }
        public decimal WBSPlanProgressPercent { get; set; }
        public decimal WPActualProgressPercent { get; set; }
        public decimal WPPlanProgressPercent { get; set; }

        public virtual ProjectReplan ProjectReplan { get; set; }
        public virtual ProjectReport ProjectReport { get; set; }
    }
}
