/*
 * Maps dwh.ProjectPeriodActualProgress: each row stores one actual-progress figure for a project
 * and report number. A row can be narrowed to a work package type or to a single work package.
 * Project is required, while the two work package links are nullable and so optional.
 */
using PMIS.Domain.Entities.BaseTable;
using PMIS.Domain.Entities.ProjectInfo;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.DataWarehouse
{
    [Table("ProjectPeriodActualProgress", Schema = "dwh")]
    public class ProjectPeriodActualProgress
    {
        /// <summary>
        /// Key is fully qualified because only the Schema namespace is imported in this file.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [System.ComponentModel.DataAnnotations.Key]
        [Column("ID")]
        public int ID { get; set; }
        public int ProjectID { get; set; }
        public int? WorkPackageTypeID { get; set; }
        public int? WorkPackageID { get; set; }
        public int ReportNo { get; set; }
        public decimal ActualPercent { get; set; }
        public int TimeBehind { get; set; }
        public bool isWBS { get; set; }
        public int UserTypeVersion { get; set; }
        public int? wpBaselineNo { get; set; }

        public virtual Project Project { get; set; }
        public virtual WorkPackageType WorkPackageType { get; set; }
        public virtual WorkPackage WorkPackage { get; set; }
    }
}
