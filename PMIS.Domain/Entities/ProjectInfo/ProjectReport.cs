/*
 * Maps one numbered periodic report of a project in the prj schema. Each report covers a
 * start-to-end date range under a report period type. It may point to a weekly report and to the
 * replan in force, and it carries an optional effective date and an optional prior effective date.
 * Progress, solution-history, well-status, well drilling, well milestone and image rows hang off
 * it through its collections.
 */
using PMIS.Domain.Entities.BaseTable;
using PMIS.Domain.Entities.Drill;
using PMIS.Domain.Entities.Gallery;
using PMIS.Domain.Entities.Problem;
using PMIS.Domain.Entities.WeeklyReport;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.ProjectInfo
{
    [Table("ProjectReport", Schema = "prj")]
    public class ProjectReport
    {
        /// <summary>
        /// All six child collections start empty, so report details can be added before the report
        /// is saved.
        /// </summary>
        public ProjectReport()
        {
            this.WR_Progresss = new HashSet<WR_Progress>();
            this.SolutionHistories = new HashSet<SolutionHistory>();
            this.WellDrillProgresses = new HashSet<WellDrillProgress>();
            this.WellMilestoneProgresses = new HashSet<WellMilestoneProgress>();
            this.ProjectProgressImages = new HashSet<ProjectProgressImages>();
            this.WellStatusReports = new HashSet<WellStatusReport>();
        }

        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Column("ProjectReportID")]
        public int ID { get; set; }

        /// <summary>
        /// ProjectID and ReportPeriodTypeID are required, while WeeklyReportID and ProjectReplanID
        /// may be null, so a report can exist with no weekly report and no replan.
        /// </summary>
        public int ProjectID { get; set; }
        public Nullable<int> WeeklyReportID { get; set; }
        public Nullable<int> ProjectReplanID { get; set; }
        public int ReportPeriodTypeID { get; set; }
        /// <summary>
        /// ReportNO is a required int with no uniqueness rule declared on this entity.
        /// </summary>
        public int ReportNO { get; set; }

        [StringLength(10)]
        public string ReportStartShamsiDate { get; set; }

        /// <summary>
        /// The start and end dates are required date-only columns, while the two effective dates
        /// below are nullable, so effective dates may be filled in later than the period itself.
        /// </summary>
        [Column(TypeName = "date")]
        public DateTime ReportStartDate { get; set; }

        [StringLength(10)]
        public string ReportEndShamsiDate { get; set; }

        [Column(TypeName = "date")]
        public DateTime ReportEndDate { get; set; }

        /// <summary>
        /// Each date has a ten-character Shamsi string stored alongside it, and the two are not
        /// kept in step by this class.
        /// </summary>
        [StringLength(10)]
        public string EffectiveReportShamsiDate { get; set; }

        [Column(TypeName = "date")]
        public Nullable<DateTime> EffectiveReportDate { get; set; }

        [StringLength(10)]
        public string PreEffectiveReportShamsiDate { get; set; }

        [Column(TypeName = "date")]
        public Nullable<DateTime> PreEffectiveReportDate { get; set; }
        /// <summary>
        /// isGenerated is a required flag, so it reads false until set.
        /// </summary>
        public bool isGenerated { get; set; }



        public virtual Project Project { get; set; }
        public virtual ProjectReplan ProjectReplan { get; set; }
        public virtual WeeklyReport.WeeklyReport WeeklyReport { get; set; }

        public virtual ReportPeriodType ReportPeriodType { get; set; }
        public virtual ICollection<WR_Progress> WR_Progresss { get; set; }
        public virtual ICollection<SolutionHistory> SolutionHistories { get; set; }
        public virtual ICollection<WellDrillProgress> WellDrillProgresses { get; set; }
        public virtual ICollection<WellMilestoneProgress> WellMilestoneProgresses { get; set; }
        public virtual ICollection<ProjectProgressImages> ProjectProgressImages { get; set; }
        public virtual ICollection<WellStatusReport> WellStatusReports { get; set; }
    }
}
