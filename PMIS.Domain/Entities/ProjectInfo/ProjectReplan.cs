/*
 * Maps a project replan in the prj schema, a dated plan version with a start date, an end date and
 * an applied date. It links one project and the user who made it, and groups the weekly progress
 * rows, project reports and well drilling and milestone plans made under it.
 */
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.Drill;
using PMIS.Domain.Entities.Gallery;
using PMIS.Domain.Entities.WeeklyReport;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.ProjectInfo
{
    [Table("ProjectReplan", Schema = "prj")]
    public class ProjectReplan
    {
        /// <summary>
        /// All four child collections start empty, so plan and progress rows can be attached to a
        /// new replan before saving.
        /// </summary>
        public ProjectReplan()
        {
            this.WR_Progresss = new HashSet<WR_Progress>();
            this.ProjectReports = new HashSet<ProjectReport>();
            this.WellDrillPlans = new HashSet<WellDrillPlan>();
            this.WellMilestonePlans = new HashSet<WellMilestonePlan>();
        }

        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Column("ProjectReplanID")]
        public int ID { get; set; }

        /// <summary>
        /// ProjectID is a required int, so every replan must belong to a project.
        /// </summary>
        public int ProjectID { get; set; }

        /// <summary>
        /// GUID is a non-nullable Guid here, so a new instance holds Guid.Empty until a value is
        /// assigned.
        /// </summary>
        [Column("ProjectReplanGUID")]
        public Guid GUID { get; set; }

        [Column("ProjectReplanName")]
        public string Name { get; set; }
        /// <summary>
        /// WpBaselineNo is a required int that is not tied to any navigation property in this
        /// class.
        /// </summary>
        public int WpBaselineNo { get; set; }

        [StringLength(10)]
        public string StartShamsiDate { get; set; }

        /// <summary>
        /// StartDate, EndDate and ApplayDate are non-nullable date columns; a new instance starts
        /// at DateTime.MinValue, and the time of day is dropped on save.
        /// </summary>
        [Column(TypeName = "date")]
        public DateTime StartDate { get; set; }

        [StringLength(10)]
        public string EndShamsiDate { get; set; }

        [Column(TypeName = "date")]
        public DateTime EndDate { get; set; }
        public string Note { get; set; }
        /// <summary>
        /// isDraft and isActive are separate required flags, so a replan can be a draft and active
        /// at the same time.
        /// </summary>
        public bool isDraft { get; set; }
        public bool isActive { get; set; }
        /// <summary>
        /// UserID is required and backs the User navigation below.
        /// </summary>
        public int UserID { get; set; }

        [StringLength(10)]
        public string ApplayShamsiDate { get; set; }

        [Column(TypeName = "date")]
        public DateTime ApplayDate { get; set; }

        public virtual ICollection<WR_Progress> WR_Progresss { get; set; }
        public virtual Athuntication.User User { get; set; }
        public virtual ICollection<ProjectReport> ProjectReports { get; set; }
        public virtual Project Project { get; set; }
        public virtual ICollection<WellDrillPlan> WellDrillPlans { get; set; }
        public virtual ICollection<WellMilestonePlan> WellMilestonePlans { get; set; }
    }
}
