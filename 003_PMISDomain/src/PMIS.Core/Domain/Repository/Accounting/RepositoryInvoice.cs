using Microsoft.EntityFrameworkCore;
using PMIS.Database;
using PMIS.Domain.Entities.Accounting;
using System;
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

        public Invoice GetByGUID(Guid GUID)
        {
            return Context.Invoices.Where(w => w.GUID == GUID).FirstOrDefault();
        }
    }
}
