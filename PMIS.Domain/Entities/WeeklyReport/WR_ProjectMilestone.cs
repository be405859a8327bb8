/*
 * Maps a milestone's weekly status to WR_ProjectMilestone, linking a ProjectMilestone with a
 * weekly report. Each row holds the actual and forecast finish in both date and Shamsi form, plus
 * the path and file name of the evidence for it.
 */
using PMIS.Domain.Entities.ProjectInfo;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.WeeklyReport
{
    [Table("WR_ProjectMilestone")]
    public class WR_ProjectMilestone
    {
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        [Column("WR_MilestoneID")]
        public int ID { get; set; }
        /// <summary>
        /// Stored in the MilestoneGuid column; no DatabaseGenerated attribute is on it here.
        /// </summary>
        [Column("MilestoneGuid")]
        public Guid GUID { get; set; }
        public int? WeeklyReportID { get; set; }
        public int? ProjectMilestoneID { get; set; }
        [Column(TypeName = "date")]
        public DateTime? ActualFinish { get; set; }
        [StringLength(10)]
        public string ActualShmasiFinish { get; set; }
        [Column(TypeName = "date")]
        public DateTime? ForecastFinish { get; set; }
        [StringLength(10)]
        public string ForecastShamsiFinish { get; set; }
        /// <summary>
        /// The path and file name are stored in separate columns, limited to 350 and 150
        /// characters.
        /// </summary>
        [StringLength(350)]
        public string EvidencePath { get; set; }
        [StringLength(150)]
        public string EvidenceFileName { get; set; }
        public int? MilestoneVersion { get; set; }

        public virtual ProjectMilestone ProjectMilestone { get; set; }
        public virtual WeeklyReport WeeklyReport { get; set; }
    }
}
