/*
 * Maps drillbase.Reservoir, a named reservoir. WellReservoirs holds its join rows to wells, so a
 * reservoir can relate to many wells and a well to many reservoirs.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.DrillBase
{
    [Table("Reservoir", Schema = "drillbase")]
    public class Reservoir
    {
        public Reservoir()
        {
            WellReservoirs = new HashSet<WellReservoir>();
        }
        public int ID { get; set; }
        public string Name { get; set; }
        public virtual ICollection<WellReservoir> WellReservoirs { get; set; }
    }
}
