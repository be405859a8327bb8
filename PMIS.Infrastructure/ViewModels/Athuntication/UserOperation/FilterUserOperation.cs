/*
 * Holds criteria for user-operation lookups; UserID is a string and the three integer IDs are
 * nullable.
 */
namespace PMIS.Infrastructure.ViewModels.Athuntication.UserOperation
{
    public class FilterUserOperation
    {
        public string UserID { get; set; }
        public int? SoftwareOperationID { get; set; }
        public int? SoftwareID { get; set; }
        public int? SoftwareFormID { get; set; }
    }
}
