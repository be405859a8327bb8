/*
 * Maps two drillbase tables. WellDrillingStatusCategory groups drilling statuses and well
 * milestone types. WellDrillingStauts is one status within a category, carrying a required
 * RowOrder. Well status reports refer to a status in three roles (pre, current and post), each
 * kept in its own collection.
 */
using PMIS.Domain.Entities.Drill;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.DrillBase
{
    [Table("WellDrillingStatusCategory", Schema = "drillbase")]
    public class WellDrillingStatusCategory
    {
        public WellDrillingStatusCategory()
        {
            WellDrillingStautses = new HashSet<WellDrillingStauts>();
            WellMilestoneTypes = new HashSet<WellMilestoneType>();
        }
        public int ID { get; set; }
        public string Name { get; set; }
        public virtual ICollection<WellDrillingStauts> WellDrillingStautses { get; set; }
        public virtual ICollection<WellMilestoneType> WellMilestoneTypes { get; set; }
    }

    [Table("WellDrillingStauts", Schema = "drillbase")]
    public class WellDrillingStauts
    {
        public WellDrillingStauts()
        {
            // All three report collections start empty, so code can add reports in any role to a
            // new status.
            PreWellStatusReports = new HashSet<WellStatusReport>();
            CurrentWellStatusReports = new HashSet<WellStatusReport>();
            PostWellStatusReports = new HashSet<WellStatusReport>();
        }
        public int ID { get; set; }
        public int WellDrillingStatusCategoryID { get; set; }
        public string Name { get; set; }
        public int? StepStatus { get; set; }
        public int RowOrder { get; set; }
        public virtual WellDrillingStatusCategory WellDrillingStatusCategory { get; set; }
        /// <summary>
        /// WellStatusReport refers to a status three times, so each collection names its matching
        /// navigation. Removing one attribute leaves the mapper unable to pair that collection.
        /// </summary>
        [InverseProperty("PreWellDrillingStauts")]
        public virtual ICollection<WellStatusReport> PreWellStatusReports { get; set; }
        [InverseProperty("CurrentWellDrillingStauts")]
        public virtual ICollection<WellStatusReport> CurrentWellStatusReports { get; set; }
        [InverseProperty("PostWellDrillingStauts")]
        public virtual ICollection<WellStatusReport> PostWellStatusReports { get; set; }
    }
}
