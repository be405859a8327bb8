/*
 * Declares invoice access: one invoice entity fetched by GUID, and a filtered, paged and sorted
 * result shaped for a grid.
 */
using PMIS.Domain.Entities.Accounting;
using PMIS.Infrastructure.ViewModels.Accounting;
using System;

namespace PMIS.Domain.Repository.Accounting
{
    public interface IRepositoryInvoice
    {
        Entities.Accounting.Invoice GetByGUID(Guid Guid);
        ToReturnInvoiceForGrid GetAll(FilterInvoice filterInvoice, int TakeIndex, int pageSize, string OrderColumnName, bool OrderAsc);
    }
}
