/*
 * Lookup in drillbase.Casing: an ID and a casing diameter kept as text.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.DrillBase
{
    [Table("Casing", Schema = "drillbase")]
    public class Casing
    {
        public int ID { get; set; }
        public string CasingDiameter { get; set; }
    }
}
