/*
 * Entity Framework lookup entity for the WorkPackageType table. It classifies WorkPackage rows and
 * also the period progress rows in ProjectPeriodPlanProgress and ProjectPeriodActualProgress. The
 * constructor seeds all three collections with empty sets, so a new type can take related rows
 * before it is saved.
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
    [Table("WorkPackageType")]
    public class WorkPackageType
    {
        public WorkPackageType()
        {
            this.WorkPackages = new HashSet<WorkPackage>();
            this.ProjectPeriodActualProgresses = new HashSet<ProjectPeriodActualProgress>();
            this.ProjectPeriodPlanProgresses = new HashSet<ProjectPeriodPlanProgress>();
        }

        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        [Column("WorkPackageTypeID")]
        public int ID { get; set; }

        [StringLength(100)]
        [Column("WorkPackageTypeName")]
        public string Name { get; set; }
        /// <summary>
        /// IsWbs and WorkPackageTypeDisabled are nullable bools, so each can be true, false or
        /// null. A filter that compares either one to true skips rows where it is null.
        /// </summary>
        public bool? IsWbs { get; set; }

        public bool? WorkPackageTypeDisabled { get; set; }


        public virtual ICollection<WorkPackage> WorkPackages { get; set; }

        public virtual ICollection<ProjectPeriodActualProgress> ProjectPeriodActualProgresses { get; set; }
        public virtual ICollection<ProjectPeriodPlanProgress> ProjectPeriodPlanProgresses { get; set; }
    }
}
