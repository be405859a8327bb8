/*
 * Maps drillbase.WellType, a named well type. Wells follows each Well's required WellTypeID and
 * starts empty for new instances.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.DrillBase
{
    [Table("WellType", Schema = "drillbase")]
    public class WellType
    {
        public WellType()
        {
            Wells = new HashSet<Well>();
        }
        public int ID { get; set; }
        public string Name { get; set; }
        public virtual ICollection<Well> Wells { get; set; }
    }
}
