/*
 * Holds user-role search criteria; RoleID and SoftwareID are nullable and UserID is a string.
 */
namespace PMIS.Infrastructure.ViewModels.Athuntication.UserRole
{
    public class FilterUserRole
    {
        public string UserID { get; set; }
        public int? RoleID { get; set; }
        public int? SoftwareID { get; set; }
    }
}
