/*
 * EF Core entity for table WorkPackageWeeklyPlanProgress: for one week of a baseline, the planned
 * percent complete and the week's own planned percent, with an optional report period type.
 */
using PMIS.Domain.Entities.BaseTable;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.ProjectInfo
{
    [Table("WorkPackageWeeklyPlanProgress")]
    public class WorkPackageWeeklyPlanProgress
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Column("WorkPackageWeeklyPlanProgressID")]
        public int ID { get; set; }

        /// <summary>
        /// Property WorkPackageBaselineID maps to column WpBaselineID and, by naming convention,
        /// backs the WorkPackageBaseline navigation.
        /// </summary>
        [Column("WpBaselineID")]
        public int WorkPackageBaselineID { get; set; }
        public Nullable<int> WeekNo { get; set; }
        public Nullable<decimal> PlanPercentComplete { get; set; }
        public Nullable<decimal> WeeklyPlanPercent { get; set; }
        public Nullable<int> ReportPeriodTypeID { get; set; }

        public virtual WorkPackageBaseline WorkPackageBaseline { get; set; }
        public virtual ReportPeriodType ReportPeriodType { get; set; }
    }
}
