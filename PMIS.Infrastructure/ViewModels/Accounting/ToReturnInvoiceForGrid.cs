/*
 * Wraps a list of grid invoice rows with a TotalCount that is set separately from Payload's
 * length.
 */
using System.Collections.Generic;

namespace PMIS.Infrastructure.ViewModels.Accounting
{
    public class ToReturnInvoiceForGrid
    {
        public List<InvoiceForGrid> Payload { get; set; }
        public int TotalCount { get; set; }
    }
}
