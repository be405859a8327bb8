/*
 * Maps a role in the authbase schema that belongs to one software. The role links to operations,
 * menus and users through the join entities RoleOperation, RoleSoftwareMenu and UserRole.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.Athuntication.AthunticationBaseTable
{
    [Table("Roles", Schema = "authbase")]
    public class Role
    {
        public Role()
        {
            // The three join sets start empty so a new role can be built up in memory before it is
            // saved.
            RoleOperations = new HashSet<RoleOperation>();
            RoleSoftwareMenus = new HashSet<RoleSoftwareMenu>();
            UserRoles = new HashSet<UserRole>();
        }
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ID { get; set; }
        public int SoftwareID { get; set; }
        [Required, StringLength(200)]
        public string Name { get; set; }

        public virtual Software Software { get; set; }
        public virtual ICollection<RoleOperation> RoleOperations { get; set; }
        public virtual ICollection<RoleSoftwareMenu> RoleSoftwareMenus { get; set; }
        public virtual ICollection<UserRole> UserRoles { get; set; }
    }

}
