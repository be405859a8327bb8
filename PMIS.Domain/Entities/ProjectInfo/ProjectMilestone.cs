/*
 * Maps a named milestone of a project to the ProjectMilestone table. Each milestone points to one
 * project and one milestone type, and owns its baseline rows and the weekly-report milestone rows
 * that refer to it.
 */
using PMIS.Domain.Entities.WeeklyReport;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.ProjectInfo
{
    [Table("ProjectMilestone")]
    public class ProjectMilestone
    {
        /// <summary>
        /// Both child collections start empty, so baselines and weekly-report entries can be added
        /// to a new milestone before it is saved.
        /// </summary>
        public ProjectMilestone()
        {
            this.MilestoneBaselines = new HashSet<MilestoneBaseline>();
            this.WR_ProjectMilestones = new HashSet<WR_ProjectMilestone>();
        }

        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Column("ProjectMilestoneID")]
        public int ID { get; set; }

        [Column("ProjectMilestoneGuid")]
        public Nullable<System.Guid> GUID { get; set; }
        /// <summary>
        /// Both the project and the milestone type are optional foreign keys, so a milestone row
        /// can exist without either one.
        /// </summary>
        public Nullable<int> ProjectID { get; set; }
        public Nullable<int> MilestoneTypeID { get; set; }

        [StringLength(350)]
        public string MilestoneTitle { get; set; }
        public Nullable<bool> MilestonePriority { get; set; }
        /// <summary>
        /// ProjectMilestoneDisabled is a nullable flag, so queries must handle null as well as true
        /// and false.
        /// </summary>
        public Nullable<bool> ProjectMilestoneDisabled { get; set; }

        [StringLength(350)]
        public string MilestoneTitleP { get; set; }

        /// <summary>
        /// MilestoneOrder is text capped at two characters, not a number.
        /// </summary>
        [StringLength(2)]
        public string MilestoneOrder { get; set; }

        public virtual ICollection<MilestoneBaseline> MilestoneBaselines { get; set; }

        public virtual ProjectInfo.Project Project { get; set; }

        public virtual BaseTable.MilestoneType MilestoneType { get; set; }
        public virtual ICollection<WeeklyReport.WR_ProjectMilestone> WR_ProjectMilestones { get; set; }
    }
}
