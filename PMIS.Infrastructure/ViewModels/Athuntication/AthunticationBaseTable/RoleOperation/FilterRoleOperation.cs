/*
 * Holds criteria for role-operation lookups; each of the four nullable IDs may be left null on its
 * own.
 */
namespace PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.RoleOperation
{
    public class FilterRoleOperation
    {
        public int? RoleID { get; set; }
        public int? SoftwareOperationID { get; set; }
        public int? SoftwareFormID { get; set; }
        public int? SoftwareID { get; set; }
    }
}
