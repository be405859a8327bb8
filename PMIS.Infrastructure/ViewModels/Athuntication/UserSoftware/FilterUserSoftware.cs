/*
 * Holds user-software search criteria; SoftwareID is nullable and UserID is a string.
 */
namespace PMIS.Infrastructure.ViewModels.Athuntication.UserSoftware
{
    public class FilterUserSoftware
    {
        public string UserID { get; set; }
        public int? SoftwareID { get; set; }
    }
}
