/*
 * Holds a product component with a number string, a name, a nullable disabled flag and a nullable
 * ParentProductComponentID, which can hold another component's ID or nothing.
 */
namespace PMIS.Infrastructure.ViewModels.BaseTable
{
    public class ProductComponent
    {
        public int ID { get; set; }
        public string ProductComponentNo { get; set; }
        public string Name { get; set; }
        public int? ParentProductComponentID { get; set; }
        public bool? ProductComponentDisabled { get; set; }
    }
}
