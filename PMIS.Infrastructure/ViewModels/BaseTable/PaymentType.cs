/*
 * Holds a payment type; PaymenTypeDisabled is nullable, so it has three states.
 */
namespace PMIS.Infrastructure.ViewModels.BaseTable
{
    public class PaymentType
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public bool? PaymenTypeDisabled { get; set; }
    }
}
