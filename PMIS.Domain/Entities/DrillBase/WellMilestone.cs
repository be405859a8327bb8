/*
 * Maps drillbase.WellMilestone, the link between one well and one well milestone type. Each link
 * owns its plan entries and progress entries, which the constructor starts empty.
 */
using PMIS.Domain.Entities.Drill;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.DrillBase
{
    [Table("WellMilestone", Schema = "drillbase")]
    public class WellMilestone
    {
        public WellMilestone()
        {
            WellMilestonePlans = new HashSet<WellMilestonePlan>();
            WellMilestoneProgresses = new HashSet<WellMilestoneProgress>();
        }
        public int ID { get; set; }
        /// <summary>
        /// Both foreign keys are non-nullable ints, so every milestone belongs to a well and a
        /// type. GUID must be set by the caller.
        /// </summary>
        public Guid GUID { get; set; }
        public int WellID { get; set; }
        public int WellMilestoneTypeID { get; set; }
        
       
        public virtual Well Well { get; set; }
        public virtual WellMilestoneType WellMilestoneType { get; set; }
        public virtual ICollection<WellMilestonePlan> WellMilestonePlans { get; set; }
        public virtual ICollection<WellMilestoneProgress> WellMilestoneProgresses { get; set; }
    }
}
