/*
 * Maps dwh.ProjectPeriodPlanProgress, the planned counterpart of ProjectPeriodActualProgress. It
 * holds one plan percent per project and report number, optionally per work package type, with no
 * link to a single work package.
 */
using PMIS.Domain.Entities.BaseTable;
using PMIS.Domain.Entities.ProjectInfo;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.DataWarehouse
{
    [Table("ProjectPeriodPlanProgress", Schema = "dwh")]
    public class ProjectPeriodPlanProgress
    {
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [System.ComponentModel.DataAnnotations.Key]
        [Column("ID")]
        public int ID { get; set; }
        public int ProjectID { get; set; }
        public int? WorkPackageTypeID { get; set; }
        /// <summary>
        /// ReportNo has no navigation property here, so queries relate it to reports by value.
        /// </summary>
        public int ReportNo { get; set; }
        public decimal PlanPercent { get; set; }
        public bool isWBS { get; set; }
        public int? wpBaselineNo { get; set; }
      
        public virtual Project Project { get; set; }
        public virtual WorkPackageType WorkPackageType { get; set; }
    }
}
