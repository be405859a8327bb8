/*
 * Entity Framework lookup entity for prj.ReportPeriodType, defining a reporting period by name and
 * length in days. ProjectReport, ProjectUserTypeSchedule and WorkPackageWeeklyPlanProgress rows
 * reference it, and the constructor seeds all three collections with empty sets.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Domain.Entities.DataWarehouse;
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.WeeklyReport;
using PMIS.Domain.Entities.Problem;

namespace PMIS.Domain.Entities.BaseTable
{
    [Table("ReportPeriodType", Schema = "prj")]
    public class ReportPeriodType
    {
        public ReportPeriodType()
        {
            this.ProjectReports = new HashSet<ProjectReport>();
            this.ProjectUserTypeSchedules = new HashSet<ProjectUserTypeSchedule>();
            this.WorkPackageWeeklyPlanProgresses = new HashSet<WorkPackageWeeklyPlanProgress>();
        }

        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        [Column("ReportPeriodTypeID")]
        public int ID { get; set; }

        [Required]
        [StringLength(100)]
        [Column("ReportPeriodTypeName")]
        public string Name { get; set; }

        /// <summary>
        /// DayCount holds the period length as a number of days, for example 7 for a seven-day
        /// period. It is a plain int with no range check, so zero or negative values are not
        /// rejected here.
        /// </summary>
        public int DayCount { get; set; }
        /// <summary>
        /// isPersian is a non-nullable flag that starts false; what it changes is decided by the
        /// code that reads it.
        /// </summary>
        public bool isPersian { get; set; }

        public virtual ICollection<ProjectReport> ProjectReports { get; set; }
        public virtual ICollection<ProjectUserTypeSchedule> ProjectUserTypeSchedules { get; set; }
        public virtual ICollection<WorkPackageWeeklyPlanProgress> WorkPackageWeeklyPlanProgresses { get; set; }
    }
}
