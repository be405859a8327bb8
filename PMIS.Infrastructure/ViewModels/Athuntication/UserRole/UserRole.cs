/*
 * Describes one user-role row: user name, role and software each given as ID plus name, and a
 * project name without its ID.
 */
namespace PMIS.Infrastructure.ViewModels.Athuntication.UserRole
{
    public class UserRole
    {
        public int ID { get; set; }
        public string UserName { get; set; }
        public int RoleID { get; set; }
        public string RoleName { get; set; }
        public int SoftwareID { get; set; }
        public string SoftwareName { get; set; }
        public string ProjectName { get; set; }
    }
}
