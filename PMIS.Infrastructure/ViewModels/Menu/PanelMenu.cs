/*
 * One menu entry per language, with title, URL, route, icon, parent ID and sort position.
 */
namespace PMIS.Infrastructure.ViewModels.Menu
{
    public partial class PanelMenu
    {
        public int ID { get; set; }
        public int LanguageID { get; set; }
        public string MenuTitle { get; set; }
        public string MenuURL { get; set; }
        /// <summary>
        /// A plain int, so an unset parent is 0.
        /// </summary>
        public int ParrentID { get; set; }
        public int SortedITem { get; set; }
        public string IconTitle { get; set; }
        public string Name { get; set; }
        public string RouteURL { get; set; }
    }
}
