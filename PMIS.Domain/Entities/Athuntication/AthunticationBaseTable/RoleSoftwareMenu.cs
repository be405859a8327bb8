/*
 * Join row that links one role to one software menu. It has no Key attribute, so ID becomes the
 * key by the framework's naming convention.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.Athuntication.AthunticationBaseTable
{
    [Table("RoleSoftwareMenus", Schema = "Authbase")]
    public class RoleSoftwareMenu
    {
        public int ID { get; set; }
        public int RoleID { get; set; }
        public int SoftwareMenuID { get; set; }
        public virtual Role Role { get; set; }
        public virtual SoftwareMenu SoftwareMenu { get; set; }
    }

}
