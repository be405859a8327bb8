/*
 * Flattens a menu item and its parent group into one record, repeating the name, icon, route and
 * sort value at both levels. Rows that share a SoftwareMenuGroupID carry duplicated group fields,
 * so grouping on that ID separates groups from their items.
 */
namespace PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareMenu
{
    public class SoftwareMenuForGenerate
    {
        public string SoftwareMenuName { get; set; }
        public string Icon { get; set; }
        public string RouteURL { get; set; }
        public int SortedItem { get; set; }
        public int SoftwareMenuGroupID { get; set; }
        public string SoftwareMenuGroupName { get; set; }
        public string SoftwareMenuGroupIcon { get; set; }
        public string SoftwareMenuGroupRouteURL { get; set; }
        public int SoftwareMenuGroupSortedItem { get; set; }
    }
}
