/*
 * Holds user-project search criteria; SoftwareID is nullable and UserID is a string.
 */
namespace PMIS.Infrastructure.ViewModels.Athuntication.UserProject
{
    public class FilterUserProject
    {
        public string UserID { get; set; }
        public int? SoftwareID { get; set; }
    }
}
