/*
 * Describes one role-to-operation link, pairing the role, software and operation IDs each with its
 * name; none of the IDs are nullable.
 */
namespace PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.RoleOperation
{
    public class RoleOperation
    {
        public int ID { get; set; }
        public int RoleID { get; set; }
        public string RoleName { get; set; }
        public int SoftwareID { get; set; }
        public string SoftwareName { get; set; }
        public int SoftwareOperationID { get; set; }
        public string SoftwareOperationName { get; set; }
    }
}
