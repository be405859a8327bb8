/*
 * Holds one menu group with its software, a sort value, two name fields, a route and an icon. It
 * has the same shape as SoftwareMenu without the group fields.
 */
namespace PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareMenuGroup
{
    public class SoftwareMenuGroup
    {
        public int ID { get; set; }
        public int SoftwareID { get; set; }
        public string SoftwareName { get; set; }
        public int SortedItem { get; set; }
        public string Name { get; set; }
        public string EnglishName { get; set; }
        public string RouteURL { get; set; }
        public string Icon { get; set; }
    }
}
