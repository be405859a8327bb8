/*
 * Maps drillbase.RigType, a named rig type. Rigs follows each Rig's required RigTypeID and starts
 * as an empty set.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.DrillBase
{
    [Table("RigType", Schema = "drillbase")]
    public class RigType
    {
        public RigType()
        {
            Rigs = new HashSet<Rig>();
        }
        public int ID { get; set; }
        public string Name { get; set; }
        public virtual ICollection<Rig> Rigs { get; set; }
    }
}
