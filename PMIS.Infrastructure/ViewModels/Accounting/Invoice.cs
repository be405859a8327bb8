/*
 * Holds an invoice request. GUID and InvoiceGUID are nullable and can be absent, while ProjectGUID
 * and UserGUID fall back to Guid.Empty when unset.
 */
namespace PMIS.Infrastructure.ViewModels.Accounting
{
    public class Invoice
    {
        public System.Nullable<System.Guid> GUID { get; set; }
        public System.Nullable<System.Guid> InvoiceGUID { get; set; }
        public System.Guid ProjectGUID { get; set; }
        public System.Guid UserGUID { get; set; }
        public string RequestTitle { get; set; }
        public int InvoiceTypeID { get; set; }
    }
}
