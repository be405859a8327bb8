/*
 * Holds one menu item with its software and menu group, each given as ID plus name, along with
 * sort, name, route and icon fields.
 */
namespace PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareMenu
{
    public class SoftwareMenu
    {
        public int ID { get; set; }
        public int SoftwareID { get; set; }
        public string SoftwareName { get; set; }
        public int SoftwareMenuGroupID { get; set; }
        public string SoftwareMenuGroupName { get; set; }
        /// <summary>
        /// SortedItem falls back to zero when unset, so unset items compare equal on it.
        /// </summary>
        public int SortedItem { get; set; }
        public string Name { get; set; }
        public string EnglishName { get; set; }
        public string RouteURL { get; set; }
        public string Icon { get; set; }
    }
}
