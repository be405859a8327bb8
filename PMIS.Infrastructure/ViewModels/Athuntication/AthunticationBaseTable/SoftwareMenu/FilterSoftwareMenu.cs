/*
 * Holds menu search criteria; the software and menu-group IDs are nullable, so each can be left
 * unset.
 */
namespace PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareMenu
{
    public class FilterSoftwareMenu
    {
        public int? SoftwareID { get; set; }
        public int? SoftwareMenuGroupID { get; set; }
        public string SoftwareMenuName { get; set; }
    }
}
