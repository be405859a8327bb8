/*
 * Lookup table WorkEnvelope with a database-generated ID, a name and a RowOrder;
 * ProjectProgressImages points at it.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.Gallery
{
    [Table("WorkEnvelope")]
    public class WorkEnvelope
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ID { get; set; }
        public string Name { get; set; }
        public int RowOrder { get; set; }
    }
}
