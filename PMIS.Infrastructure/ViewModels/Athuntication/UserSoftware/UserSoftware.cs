/*
 * Describes one user-software row: the user's name and the software's ID and name.
 */
namespace PMIS.Infrastructure.ViewModels.Athuntication.UserSoftware
{
    public class UserSoftware
    {
        public int ID { get; set; }
        public string UserName { get; set; }
        public int SoftwareID { get; set; }
        public string SoftwareName { get; set; }
    }
}
