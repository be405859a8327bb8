/*
 * Carries invoice search criteria. The dates are nullable, so either bound can be left unset,
 * while isClosed and UserGUID always hold a value.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.Accounting
{
    public class FilterInvoice
    {
        public string ProjectName { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public bool isClosed { get; set; }
        public Guid UserGUID { get; set; }
    }
}
