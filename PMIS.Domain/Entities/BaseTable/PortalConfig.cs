/*
 * Entity Framework entity for base.PortalConfig that stores portal settings as string key/value
 * pairs. KeyParam and KeyValue are both required and limited to 50 characters, so longer values
 * fail validation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace PMIS.Domain.Entities.BaseTable
{
    [Table("PortalConfig", Schema = "base")]
    public class PortalConfig
    {
        public PortalConfig()
        {
        }

        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        [Column("ID")]
        public int ID { get; set; }
         
        [Required]
        [StringLength(50)]
        [Column("KeyParam")]
        public string KeyParam { get; set; }

        [Required]
        [StringLength(50)]
        [Column("KeyValue")]
        public string KeyValue { get; set; }
         

    }
}
