/*
 * Declares queries over an invoice's detail rows: one row by GUID, the grid rows of one invoice,
 * lookups of next and current steps by invoice title, the earliest letter date, and a next-level
 * check.
 */
using PMIS.Domain.Entities.Accounting;
using PMIS.Infrastructure.ViewModels.Accounting;
using System;
using System.Collections.Generic;

namespace PMIS.Domain.Repository.Accounting
{
    public interface IRepositoryInvoiceDetail
    {
        Entities.Accounting.InvoiceDetail GetByGUID(Guid Guid);

        List<InvoiceDetailForGrid> GetAllByInvoiceGUID(Guid InvoiceGUID);

        InvoiceDetailNextStep GetNextInvoiceTitle(Guid InvoiceGUID);

        InvoiceDetailNextStep GetCurrentInvoiceTitle(int InvoiceDetailID, int InvoiceTitleID);

        DateTime? GetMinLetterDate(int InvoiceID, int InvoiceTitleID);

        bool HasNextLevel(Guid InvoiceGUID, int InvoiceTitleID);
    }
}
