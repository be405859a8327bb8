/*
 * Builds the accounting invoice grid. GetByGUID fetches one invoice. GetAll narrows invoices by
 * closed state, the requesting user's project access and a letter-date range, then joins project,
 * creator and invoice type. It then loads every matching detail row in a second query and spreads
 * those rows onto per-stage columns of each grid row by reflection. Ordering and paging run in
 * memory on the finished list, so the total count covers all filtered invoices rather than just
 * the page.
 */
using Microsoft.EntityFrameworkCore;
using PMIS.Domain.Entities.Accounting;
using PMIS.Infrastructure.ViewModels.Accounting;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace PMIS.Domain.Repository.Accounting
{
    public class RepositoryInvoice : IRepositoryInvoice
    {
        protected readonly PMISDBContext Context;

        public RepositoryInvoice(PMISDBContext context)
        {
            Context = context;
        }

        public Entities.Accounting.Invoice GetByGUID(Guid GUID)
        {
            // Returns the first invoice with this GUID, or null when none matches.
            return Context.Invoices.Where(w => w.GUID == GUID).FirstOrDefault();
        }

        public ToReturnInvoiceForGrid GetAll(FilterInvoice filterInvoice, int TakeIndex, int pageSize, string OrderColumnName, bool OrderAsc)
        {
            // A missing user leaves both ID and type at -1, so the access check below compares
            // UserProjects rows against UserID -1.
            var cUser = Context.Users.Where(w => w.GUID == filterInvoice.UserGUID).FirstOrDefault();
            int UserID = cUser == null ? -1 : cUser.ID;
            int UserTypeID = cUser == null ? -1 : cUser.UserTypeID;
            var Invoices = Context.Invoices.Where(w => w.isClosed == filterInvoice.isClosed);
            //admin and engineering deputy see all projects, other users their UserProjects
            if (UserTypeID != (int)CommonPMIS.UserTypeEnum.Admin && UserTypeID != 2)
            {
                // Keeps only invoices whose project has a UserProjects row for this user, and the
                // filter stays part of the database query.
                Invoices = Invoices.Where(w => Context.UserProjects.Where(x => x.UserID == UserID && x.ProjectID == w.ProjectID).Count() > 0);
            }
            // Both date bounds are inclusive, and each is skipped when null, so either end of the
            // range may be open.
            if (filterInvoice.FromDate != null)
            {
                Invoices = Invoices.Where(w => w.LetterDate >= filterInvoice.FromDate);
            }
            if (filterInvoice.ToDate != null)
            {
                Invoices = Invoices.Where(w => w.LetterDate <= filterInvoice.ToDate);
            }

            // Inner joins drop invoices with no matching project, creator user or invoice type. A
            // null or empty ProjectName turns off the subject substring filter. ToList runs the
            // query here, so everything after this works on memory.
            var ListInvoice = (from Invoice in Invoices
                               join Project in Context.Projects on Invoice.ProjectID equals Project.ID
                               join User in Context.Users on Invoice.CreateUserID equals User.ID
                               join InvoiceType in Context.InvoiceTypes on Invoice.InvoiceTypeID equals InvoiceType.ID
                               where (filterInvoice.ProjectName == null || filterInvoice.ProjectName == "" || Project.ProjectSubject.Contains(filterInvoice.ProjectName))
                               select new InvoiceForGrid()
                               {
                                   InvoiceID = Invoice.ID,
                                   GUID = Invoice.GUID,
                                   ProjectGUID = Project.GUID.ToString(),
                                   ProjectName = Project.ProjectSubject,
                                   RequestAmount = Invoice.RequestAmount,
                                   PayAmount = Invoice.PayAmount,
                                   isClosed = Invoice.isClosed,
                                   LetterShamsiDate = Invoice.LetterShamsiDate,
                                   CreateUserName = User.Name + " " + User.Family,
                                   RequestTitle = Invoice.RequestTitle,
                                   InvoiceTypeID = Invoice.InvoiceTypeID,
                                   InvoiceTypeName = InvoiceType.Name
                               }).ToList();

            List<int> InvoiceIDs = ListInvoice.Select(s => s.InvoiceID).ToList();
            // The left join keeps details without a currency and leaves their CurrencyName null.
            // The ID list becomes an IN filter, so one query covers all listed invoices.
            var ListInvoiceDetail = (from InvoiceDetail in Context.InvoiceDetails
                                     join Currency in Context.Currencies on InvoiceDetail.CurrencyID equals (int?)Currency.ID into Currencies
                                     from Currency in Currencies.DefaultIfEmpty()
                                     where InvoiceIDs.Contains(InvoiceDetail.InvoiceID)
                                     select new
                                     {
                                         InvoiceDetail.InvoiceID,
                                         InvoiceDetail.InvoiceTitleID,
                                         InvoiceDetail.LetterNO,
                                         InvoiceDetail.LetterShamsiDate,
                                         InvoiceDetail.Amount,
                                         InvoiceDetail.ProcessDay,
                                         InvoiceDetail.DelayDay,
                                         CurrencyName = Currency.Name
                                     }).ToList();

            foreach (var item in ListInvoice)
            {
                var Details = ListInvoiceDetail.Where(w => w.InvoiceID == item.InvoiceID).ToList();
                // Only titles 1 to 8 map to grid columns, but all titles still count toward
                // TotalProcessDay. If two details share a title, the later one in the list
                // overwrites the earlier.
                foreach (var Detail in Details.Where(w => w.InvoiceTitleID >= 1 && w.InvoiceTitleID <= 8))
                {
                    // For example, InvoiceTitleID 3 writes level3LetterShamsiDate, level3Amount,
                    // level3ProcessDay and level3DelayDay, and a null Amount is stored as 0.
                    string Level = "level" + Detail.InvoiceTitleID.ToString();
                    typeof(InvoiceForGrid).GetProperty(Level + "LetterShamsiDate").SetValue(item, Detail.LetterShamsiDate);
                    typeof(InvoiceForGrid).GetProperty(Level + "Amount").SetValue(item, Detail.Amount ?? 0);
                    typeof(InvoiceForGrid).GetProperty(Level + "ProcessDay").SetValue(item, Detail.ProcessDay);
                    typeof(InvoiceForGrid).GetProperty(Level + "DelayDay").SetValue(item, Detail.DelayDay);
                }
                // Title 1 supplies the letter number and request currency, and title 8 supplies
                // the payment currency. A missing stage leaves its fields null.
                var FirstStep = Details.Where(w => w.InvoiceTitleID == 1).FirstOrDefault();
                var FinalStep = Details.Where(w => w.InvoiceTitleID == 8).FirstOrDefault();
                item.LetterNO = FirstStep?.LetterNO;
                item.RequestAmountCurrencyName = FirstStep?.CurrencyName;
                item.PaymentAmountCurrencyName = FinalStep?.CurrencyName;
                item.TotalProcessDay = Details.Sum(s => s.ProcessDay);
            }

            // The sort column is matched by exact property name. A null or unknown name falls back
            // to newest InvoiceID first.
            var OrderProperty = OrderColumnName == null ? null : typeof(InvoiceForGrid).GetProperty(OrderColumnName);
            IEnumerable<InvoiceForGrid> Result = ListInvoice;
            if (OrderProperty != null)
            {
                // Values compare as objects, so the chosen property must hold comparable values.
                Result = OrderAsc ? Result.OrderBy(o => OrderProperty.GetValue(o)) : Result.OrderByDescending(o => OrderProperty.GetValue(o));
            }
            else
            {
                Result = Result.OrderByDescending(o => o.InvoiceID);
            }
            // TakeIndex counts rows to skip, not pages: TakeIndex 20 with pageSize 10 returns rows
            // 21 to 30. A pageSize of 0 or less returns everything.
            if (pageSize > 0)
            {
                Result = Result.Skip(TakeIndex).Take(pageSize);
            }

            // TotalCount is taken before paging so the grid can show the full filtered size.
            return new ToReturnInvoiceForGrid()
            {
                Payload = Result.ToList(),
                TotalCount = ListInvoice.Count
            };
        }
    }
}
