/*
 * Maps drillbase.WellRig, a join row with its own ID linking one well to one rig, so a well can
 * list several rigs.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.DrillBase
{
    [Table("WellRig", Schema = "drillbase")]
    public class WellRig
    {
        public int ID { get; set; }
        public int WellID { get; set; }
        public int RigID { get; set; }
        public virtual Well Well { get; set; }
        public virtual Rig Rig { get; set; }
    }
}
