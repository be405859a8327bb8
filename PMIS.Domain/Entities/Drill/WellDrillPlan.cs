/*
 * EF Core entity in drillbase.WellDrillPlan: one planned drilled depth for a well at a report
 * number within a project replan. ID is the key by naming convention.
 */
using PMIS.Domain.Entities.DrillBase;
using PMIS.Domain.Entities.ProjectInfo;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.Drill
{
    [Table("WellDrillPlan", Schema = "drillbase")]
    public class WellDrillPlan
    {
        public int ID { get; set; }
        public int WellID { get; set; }
        public int ProjectReplanID { get; set; }
        public int ReportNO { get; set; }
        public decimal DrilledDepth { get; set; }

        public virtual Well Well { get; set; }
        public virtual ProjectReplan ProjectReplan { get; set; }
    }
}
