/*
 * Maps dwh.WellDrillingProgess, a flat row that pairs planned and actual drilling figures for one
 * well in one project report. Names for the well, well type, reservoir and rig are stored as text
 * copies beside the IDs. No navigation properties are declared, so reading a row needs no joins.
 * Nothing here updates the copies when the source records change.
 */
using PMIS.Domain.Entities.Accounting;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.DataWarehouse
{
    [Table("WellDrillingProgess", Schema = "dwh")]
    public class WellDrillingProgess
    {
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [System.ComponentModel.DataAnnotations.Key]
        [Column("ID")]
        public int ID { get; set; }
        public int ProjectID { get; set; }
        public int ProjectReplanID { get; set; }
        public int ProjectReportID { get; set; }
        public int WorkPackageID { get; set; }
        public int WellID { get; set; }
        public string WellName { get; set; }
        public int WellTypeID { get; set; }
        public string WellTypeName { get; set; }
        public string WellLocation { get; set; }
        public string ReservoirName { get; set; }
        public string RigTypeName { get; set; }
        public string RigOwenerName { get; set; }
        public string RigHorsePower { get; set; }
        public int ProjectReportNO { get; set; }
        /// <summary>
        /// Every Plan and Actual field is nullable, so a row can hold a plan with no actual yet, or
        /// the reverse. Compare the two only when both are set.
        /// </summary>
        public int? PlanWellPeriodNumber { get; set; }
        public int? PlanHoleID { get; set; }
        public string PlanHoleDiameter { get; set; }
        public string PlanHoleCasingDiameter { get; set; }
        public int? PlanHolePeriodNumber { get; set; }
        public decimal? PlanDepth { get; set; }
        public int? ActualWellPeriodNumber { get; set; }
        public int? ActualHoleID { get; set; }
        public string ActualHoleDiameter { get; set; }
        public string ActualHoleCasingDiameter { get; set; }
        public int? ActualHolePeriodNumber { get; set; }
        public decimal? ActualDepth { get; set; }
        public decimal? NTPValue { get; set; }
        public int UserTypeVersion { get; set; }
    }
}
