/*
 * Maps drillbase.Hole, a hole size stored as hole-diameter and casing-diameter strings. ID is the
 * key by naming convention, and WellHoles lists the well holes that use this size.
 */
using PMIS.Domain.Entities.Drill;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.DrillBase
{
    [Table("Hole", Schema = "drillbase")]
    public class Hole
    {
        public Hole()
        {
            WellHoles = new HashSet<WellHole>();
        }
        public int ID { get; set; }
        public string HoleDiameter { get; set; }
        public string CasingDiameter { get; set; }
        public virtual ICollection<WellHole> WellHoles { get; set; }
    }
}
