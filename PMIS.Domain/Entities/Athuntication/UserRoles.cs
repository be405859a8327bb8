/*
 * Entity Framework join entity in Auth.UserRoles that assigns a Role to a User, optionally scoped
 * to a Project through the nullable ProjectID. ID is the key by EF naming convention.
 */
using PMIS.Domain.Entities.ProjectInfo;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.Athuntication
{
    [Table("UserRoles", Schema = "Auth")]
    public class UserRole
    {
        public int ID { get; set; }
        public int UserID { get; set; }
        public int RoleID { get; set; }
        public int? ProjectID { get; set; }  // اگر پروژه مشخص نشده باشه نال لحاظ میشه

        public virtual AthunticationBaseTable.Role Role { get; set; }

        public virtual Project Project { get; set; }

        public virtual User User { get; set; }
    }
}
