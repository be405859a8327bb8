/*
 * Maps two drillbase tables. WellMilestoneType is a named, ordered milestone type in one drilling
 * status category, with its milestones. WellMilestoneTypeGroup is a bare name with no
 * relationships declared.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.DrillBase
{
    [Table("WellMilestoneType", Schema = "drillbase")]
    public class WellMilestoneType
    {
        public WellMilestoneType()
        {
            WellMilestones = new HashSet<WellMilestone>();
        }
        public int ID { get; set; }
        public string Name { get; set; }
        public int RowOrder { get; set; }
        /// <summary>
        /// Required foreign key to WellDrillingStatusCategory, matching that class's
        /// WellMilestoneTypes collection.
        /// </summary>
        public int WellDrillingStatusCategoryID { get; set; }
        public string Description { get; set; }
        public virtual WellDrillingStatusCategory WellDrillingStatusCategory { get; set; }
        public virtual ICollection<WellMilestone> WellMilestones { get; set; }

    }

    [Table("WellMilestoneTypeGroup", Schema = "drillbase")]
    public class WellMilestoneTypeGroup
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }
}
