/*
 * Maps drillbase.HoleType, a named hole type keyed by ID through naming convention. WellHoles
 * gathers the well holes of this type and starts empty.
 */
using PMIS.Domain.Entities.Drill;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.DrillBase
{
    [Table("HoleType", Schema = "drillbase")]
    public class HoleType
    {
        public HoleType()
        {
            WellHoles = new HashSet<WellHole>();
        }
        public int ID { get; set; }
        public string Name { get; set; }
        public virtual ICollection<WellHole> WellHoles { get; set; }
    }
}
