/*
 * Maps drillbase.RigOwner, a named owner. Its Rigs collection follows each Rig's required
 * RigOwnerID and starts empty on new instances.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.DrillBase
{
    [Table("RigOwner", Schema = "drillbase")]
    public class RigOwner
    {
        public RigOwner()
        {
            Rigs = new HashSet<Rig>();
        }
        public int ID { get; set; }
        public string Name { get; set; }
        public virtual ICollection<Rig> Rigs { get; set; }
    }
}
