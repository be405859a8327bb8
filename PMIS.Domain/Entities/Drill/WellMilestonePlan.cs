/*
 * EF Core entity in drillbase.WellMilestonePlan: the planned finish of one well milestone in one
 * project replan, held both as a nullable DateTime and as a Shamsi date string.
 */
using PMIS.Domain.Entities.DrillBase;
using PMIS.Domain.Entities.ProjectInfo;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.Drill
{
    [Table("WellMilestonePlan", Schema = "drillbase")]
    public class WellMilestonePlan
    {
        public int ID { get; set; }
        public int WellMilestoneID { get; set; }
        public int ProjectReplanID { get; set; }
        public DateTime? Finish { get; set; }
        public string ShamsiFinish { get; set; }

        public virtual WellMilestone WellMilestone { get; set; }
        public virtual ProjectReplan ProjectReplan { get; set; }
    }
}
