/*
 * Entity Framework queries over invoice details, the dated letters that move an invoice through a
 * chain of invoice titles ranked by RowOrder. Callers use it to list an invoice's details for a
 * grid, to check whether later steps exist, and to work out the next step and its deadline. That
 * deadline is the last detail's letter date plus the next title's WaitDay. Every method reads
 * through the one PMISDBContext passed to the constructor, and none of them saves changes.
 */
using PMIS.Domain.Entities.Accounting;
using PMIS.Infrastructure.ViewModels.Accounting;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace PMIS.Domain.Repository.Accounting
{
    public class RepositoryInvoiceDetail : IRepositoryInvoiceDetail

    {
        protected readonly PMISDBContext Context;
        public RepositoryInvoiceDetail(PMISDBContext context)
        {
            Context = context;
        }

        /// <summary>
        /// Returns true if the invoice with this GUID has any detail whose InvoiceTitleID is
        /// numerically above the given one. It compares title IDs, not RowOrder, and an unknown
        /// GUID gives false.
        /// </summary>
        public bool HasNextLevel(Guid InvoiceGUID, int InvoiceTitleID)
        {
            return Context.InvoiceDetails
                .Join(
                   Context.Invoices,
                   InvoiceDetail => InvoiceDetail.InvoiceID,
                   Invoice => Invoice.ID,
                   (InvoiceDetail, Invoice) => new
                   {
                       InvoiceDetail = InvoiceDetail,
                       Invoice = Invoice
                   }
                   )
                .Where(h => h.Invoice.GUID == InvoiceGUID && h.InvoiceDetail.InvoiceTitleID > InvoiceTitleID)
                .Select(h => h.InvoiceDetail.ID).Count() > 0 ? true : false;
        }
        public Entities.Accounting.InvoiceDetail GetByGUID(Guid GUID)
        {
            // FirstOrDefault gives null when no detail has this GUID.
            return Context.InvoiceDetails.Where(w => w.GUID == GUID)
                     .FirstOrDefault();
        }

        public List<InvoiceDetailForGrid> GetAllByInvoiceGUID(Guid InvoiceGUID)
        {
            // Inner joins drop any detail that lacks a matching invoice, title, type or creating
            // user. Currency is a left join, so a detail without a currency still appears, with
            // CurrencyName null. Rows come back in step order by the title's RowOrder.
            return (from InvoiceDetail in Context.InvoiceDetails
                    join Invoice in Context.Invoices on InvoiceDetail.InvoiceID equals Invoice.ID
                    join InvoiceTitle in Context.InvoiceTitles on InvoiceDetail.InvoiceTitleID equals InvoiceTitle.ID
                    join InvoiceType in Context.InvoiceTypes on Invoice.InvoiceTypeID equals InvoiceType.ID
                    join User in Context.Users on InvoiceDetail.CreateUserID equals User.ID
                    join Currency in Context.Currencies on InvoiceDetail.CurrencyID equals (int?)Currency.ID into Currencies
                    from Currency in Currencies.DefaultIfEmpty()
                    where Invoice.GUID == InvoiceGUID
                    orderby InvoiceTitle.RowOrder
                    select new InvoiceDetailForGrid()
                    {
                        GUID = InvoiceDetail.GUID,
                        InvoiceTitleID = InvoiceDetail.InvoiceTitleID,
                        InvoiceTitleName = InvoiceTitle.Name,
                        CreateUserName = User.Name + " " + User.Family,
                        LetterNO = InvoiceDetail.LetterNO,
                        LetterDate = InvoiceDetail.LetterDate,
                        LetterShamsiDate = InvoiceDetail.LetterShamsiDate,
                        Amount = InvoiceDetail.Amount,
                        ConvertAmount = InvoiceDetail.ConvertAmount,
                        InvoiceTypeID = Invoice.InvoiceTypeID,
                        InvoiceTypeName = InvoiceType.Name,
                        CurrencyID = InvoiceDetail.CurrencyID,
                        CurrencyName = Currency.Name
                    }).ToList();
        }

        public DateTime? GetMinLetterDate(int InvoiceID, int InvoiceTitleID)
        {
            // An unknown title ID gives a RowOrder of 0 through FirstOrDefault.
            int RowOrder = Context.InvoiceTitles.Where(w => w.ID == InvoiceTitleID).Select(s => s.RowOrder).FirstOrDefault();
            // Latest LetterDate among this invoice's details whose title ranks before the given
            // one. For example, if the given title has RowOrder 3, only details on titles ranked 1
            // and 2 count. The result is null when no detail qualifies.
            return (from InvoiceDetail in Context.InvoiceDetails
                    join InvoiceTitle in Context.InvoiceTitles on InvoiceDetail.InvoiceTitleID equals InvoiceTitle.ID
                    where InvoiceDetail.InvoiceID == InvoiceID && InvoiceTitle.RowOrder < RowOrder
                    select InvoiceDetail.LetterDate).Max();
        }

        public InvoiceDetailNextStep GetNextInvoiceTitle(Guid InvoiceGUID)
        {
            var model = new InvoiceDetailNextStep();
            var LetterDate = Context.Invoices
                        .Join(
                           Context.InvoiceDetails,
                           Invoice => Invoice.ID,
                           InvoiceDetail => InvoiceDetail.InvoiceID,
                           (Invoice, InvoiceDetail) => new
                           {
                               Invoice = Invoice,
                               InvoiceDetail = InvoiceDetail
                           })
                        .Where(h => h.Invoice.GUID == InvoiceGUID)
                        .Select(h => h.InvoiceDetail)
                        .ToList();

            // Returns null when no detail matches the GUID, which includes an unknown GUID.
            if (LetterDate == null || LetterDate.Count() == 0)
            {
                return null;
            }
            // Max picks the latest letter date across all of the invoice's details.
            var MinLetterDate = LetterDate.Max(m => m.LetterDate);
            // The detail with the highest InvoiceTitleID is taken as the last completed step.
            var LastInvoiceDetail = LetterDate
                    .OrderByDescending(o => o.InvoiceTitleID)
                    .FirstOrDefault();


            // The next step is the title with the smallest RowOrder above the last step's
            // RowOrder. With titles ranked 1, 2, 3 and 5 and a last step at 2, it picks 3. No such
            // title means the chain is finished, and null is returned.
            Entities.Accounting.InvoiceTitle InvoiceTitle = Context.InvoiceTitles
                .Where(w => w.RowOrder > LastInvoiceDetail.InvoiceTitle.RowOrder)
                .OrderBy(o => o.RowOrder)
                .FirstOrDefault();
            if (InvoiceTitle == null)
            {
                return null;
            }
            model.NextInvoiceTitleID = InvoiceTitle.ID;
            model.MinLetterDate = MinLetterDate.Value;
            if (LastInvoiceDetail != null)
            {
                model.LastAmount = LastInvoiceDetail.Amount.Value;
                // Deadline for the next step. For example, a last letter dated the 10th and a
                // next-title WaitDay of 15 gives the 25th.
                model.CurrentStepBoundryTime = LastInvoiceDetail.LetterDate.Value.AddDays(InvoiceTitle.WaitDay);
                model.RequestTitle = LastInvoiceDetail.Invoice.RequestTitle;
                model.InvoiceTypeID = LastInvoiceDetail.Invoice.InvoiceTypeID;
            }
            else
            {
                model.LastAmount = 0;
                model.CurrentStepBoundryTime = LastInvoiceDetail.LetterDate.Value.AddDays(0);
                model.RequestTitle = "";
                model.InvoiceTypeID = 0;
            }
            return model;
        }
        /// <summary>
        /// Works like GetNextInvoiceTitle, but around an existing detail. It reads the other
        /// details of the same invoice, leaving out those on the given title, and reports their
        /// latest letter date and a boundary time. NextInvoiceTitleID and LastAmount are always 0
        /// in the result.
        /// </summary>
        public InvoiceDetailNextStep GetCurrentInvoiceTitle(int InvoiceDetailID, int InvoiceTitleID)
        {
            var model = new InvoiceDetailNextStep();
            // Finds the invoice that owns this detail and takes that invoice's details on any
            // other title. The result is null if the detail ID is unknown.
            var LetterDate = Context.Invoices
                        .Join(
                           Context.InvoiceDetails,
                           Invoice => Invoice.ID,
                           InvoiceDetail => InvoiceDetail.InvoiceID,
                           (Invoice, InvoiceDetail) => new
                           {
                               Invoice = Invoice,
                               InvoiceDetail = InvoiceDetail
                           })
                        .Where(h => h.InvoiceDetail.ID == InvoiceDetailID)
                        .Select(h => h.Invoice.InvoiceDetails.Where(w => w.InvoiceTitleID != InvoiceTitleID)).FirstOrDefault();

            // Returns null when the invoice has no details outside the given title.
            if (LetterDate == null || LetterDate.Count() == 0)
            {
                return null;
            }
            var MinLetterDate = LetterDate.Max(m => m.LetterDate);
            var LastInvoiceDetail = LetterDate
                    .OrderByDescending(o => o.InvoiceTitleID)
                    .FirstOrDefault();

            model.LastAmount = 0;
            model.NextInvoiceTitleID = 0;
            if (MinLetterDate.HasValue)
            {
                model.MinLetterDate = MinLetterDate.Value;
            }
            // If the remaining step with the highest title ID is a final step, the boundary is its
            // own letter date with no wait added.
            if (LastInvoiceDetail != null && LastInvoiceDetail.InvoiceTitle.isFinalStep)
            {
                model.CurrentStepBoundryTime = LastInvoiceDetail.LetterDate.Value;
            }
            else
            {
                // Otherwise the boundary is that step's letter date plus the WaitDay of the title
                // ranked next by RowOrder.
                Entities.Accounting.InvoiceTitle InvoiceTitle = Context.InvoiceTitles
                    .Where(w => w.RowOrder > LastInvoiceDetail.InvoiceTitle.RowOrder)
                    .OrderBy(o => o.RowOrder)
                    .FirstOrDefault();

                // If there is no later title or no letter date, CurrentStepBoundryTime keeps the
                // default value of the new model.
                if (LastInvoiceDetail.LetterDate.HasValue && InvoiceTitle != null)
                {
                    model.CurrentStepBoundryTime = LastInvoiceDetail.LetterDate.Value.AddDays(InvoiceTitle.WaitDay);
                }
            }

            return model;
        }
    }
}
