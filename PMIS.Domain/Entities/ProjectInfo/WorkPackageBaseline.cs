/*
 * EF Core entity for table WorkPackageBaseline: one numbered baseline of a work package, with a
 * price, start and finish dates, their Shamsi strings, and the weekly plan rows built on it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.ProjectInfo
{
    [Table("WorkPackageBaseline")]
    public class WorkPackageBaseline
    {
        public WorkPackageBaseline()
        {
            this.WorkPackageWeeklyPlanProgresses = new HashSet<WorkPackageWeeklyPlanProgress>();
        }

        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Column("WPBalineID")]
        public int ID { get; set; }
        public int WorkPackageID { get; set; }
        public int WpBaselineNo { get; set; }
        public decimal WpPrice { get; set; }

        /// <summary>
        /// Stored as SQL date, so any time of day is dropped on save.
        /// </summary>
        [Column(TypeName = "date")]
        public Nullable<DateTime> WpBaselineStart { get; set; }

        [StringLength(10)]
        public string WpBaselineShamsiStart { get; set; }

        [Column(TypeName = "date")]
        public Nullable<DateTime> WpBaselineFinish { get; set; }

        [StringLength(10)]
        public string WpBaselineShamsiFinish { get; set; }

        public virtual WorkPackage WorkPackage { get; set; }
        public virtual ICollection<WorkPackageWeeklyPlanProgress> WorkPackageWeeklyPlanProgresses { get; set; }
    }
}
