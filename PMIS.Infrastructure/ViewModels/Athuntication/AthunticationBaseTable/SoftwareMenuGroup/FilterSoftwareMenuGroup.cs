/*
 * Holds menu-group search criteria; SoftwareID is nullable and the name may be left null.
 */
namespace PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareMenuGroup
{
    public class FilterSoftwareMenuGroup
    {
        public int? SoftwareID { get; set; }
        public string SoftwareMenuGroupName { get; set; }
    }
}
