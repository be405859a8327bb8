/*
 * Holds role search criteria; a null SoftwareID leaves the software unspecified.
 */
namespace PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.Role
{
    public class FilterRole
    {
        public int? SoftwareID { get; set; }
        public string RoleName { get; set; }
    }
}
