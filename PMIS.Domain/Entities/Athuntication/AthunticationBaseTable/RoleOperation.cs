/*
 * Join row in the authbase schema that grants one software operation to one role. The row is keyed
 * by its own identity ID, not by the pair of IDs.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.Athuntication.AthunticationBaseTable
{
    [Table("RoleOperations", Schema = "authbase")]
    public class RoleOperation
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ID { get; set; }
        public int RoleID { get; set; }
        public int SoftwareOperationID { get; set; }
        public virtual Role  Role { get; set; }
        public virtual SoftwareOperation SoftwareOperation { get; set; }
    }

}
