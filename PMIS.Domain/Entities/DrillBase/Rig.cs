/*
 * Maps drillbase.Rig, a named rig with horsepower stored as text. Each rig has one required rig
 * type and one required owner, found through the ID-suffixed keys.
 */
using PMIS.Domain.Entities.Drill;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.DrillBase
{
    [Table("Rig", Schema = "drillbase")]
    public class Rig
    {
        public Rig()
        {
            Wells = new HashSet<Well>();
            WellRigs = new HashSet<WellRig>();
        }
        public int ID { get; set; }
        public int RigTypeID { get; set; }
        public int RigOwnerID { get; set; }
        public string Name { get; set; }
        public string HorsePower { get; set; }
        public virtual RigType RigType { get; set; }
        public virtual RigOwner RigOwner { get; set; }
        /// <summary>
        /// Two routes lead to wells: Wells follows the optional Well.RigID, while WellRigs follows
        /// the WellRig join rows. Nothing here keeps the two in step.
        /// </summary>
        public virtual ICollection<Well> Wells { get; set; }
        public virtual ICollection<WellRig> WellRigs { get; set; }
    }
}
