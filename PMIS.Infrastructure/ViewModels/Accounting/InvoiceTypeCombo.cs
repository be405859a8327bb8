/*
 * Holds only an ID and Name pair for one invoice type.
 */
namespace PMIS.Infrastructure.ViewModels.Accounting
{
    public class InvoiceTypeCombo
    {
        public int ID { get; set; }
        public string Name { get; set; }

    }
}
