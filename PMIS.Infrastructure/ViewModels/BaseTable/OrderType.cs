/*
 * Holds an order type; OrderDisabled is nullable, so null is distinct from false.
 */
namespace PMIS.Infrastructure.ViewModels.BaseTable
{
    public class OrderType
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public bool? OrderDisabled { get; set; }
    }
}
