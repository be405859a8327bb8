/*
 * Lookup table authbase.UserActivityTypes with a database-generated ID and a name.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.Athuntication.AthunticationBaseTable
{
    [Table("UserActivityTypes", Schema = "authbase")]
    public class UserActivityType
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ID { get; set; }
        public string Name { get; set; }
    }
}
