/*
 * Maps an operation on a software form in the authbase schema. Roles receive the operation through
 * RoleOperation, and users receive it through UserOperation.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.Athuntication.AthunticationBaseTable
{
    [Table("SoftwareOperations", Schema = "authbase")]
    public class SoftwareOperation
    {
        public SoftwareOperation()
        {
            RoleOperations = new HashSet<RoleOperation>();
            UserOperations = new HashSet<UserOperation>();
        }
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ID { get; set; }
        public int SoftwareFormID { get; set; }
        /// <summary>
        /// Name is required and capped at 150 characters, while AlertNote is optional and capped at
        /// 500. Validation and column sizes follow these attributes.
        /// </summary>
        [Required, StringLength(150)]
        public string Name { get; set; }
        [StringLength(500)]
        public string AlertNote { get; set; }
        public virtual SoftwareForm SoftwareForm { get; set; }
        public virtual ICollection<RoleOperation> RoleOperations { get; set; }
        public virtual ICollection<UserOperation> UserOperations { get; set; }



    }
}
