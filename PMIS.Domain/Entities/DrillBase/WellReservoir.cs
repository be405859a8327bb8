/*
 * Maps drillbase.WellReservoir, the join row linking one well to one reservoir, with an isTarget
 * flag on each link.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.DrillBase
{
    [Table("WellReservoir", Schema = "drillbase")]
    public class WellReservoir
    {
        public int ID { get; set; }
        public Guid GUID { get; set; }
        public int WellID { get; set; }
        public int ReservoirID { get; set; }
        public bool isTarget { get; set; }
        public virtual Well Well { get; set; }
        public virtual Reservoir Reservoir { get; set; }
    }
}
