/*
 * Lists software forms together with the name of the software that owns each one, returned as a
 * deferred query.
 */
using Microsoft.EntityFrameworkCore;
using System.Data.SqlClient;
using System.Linq;

namespace PMIS.Domain.Repository.Athuntication.AthunticationBaseTable.SoftwareForm
{
    using PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareForm;

    public class RepositorySoftwareForm : IRepositorySoftwareForm
    {
        protected readonly PMISDBContext Context;

        public RepositorySoftwareForm(PMISDBContext context)
        {
            Context = context;
        }

        public IQueryable<SoftwareForm> GetAll()
        {
            // The inner join leaves out forms whose SoftwareID matches no software. The database
            // is queried only when the result is enumerated.
            return (from SoftwareForm in Context.SoftwareForms
                    join Software in Context.Softwares on SoftwareForm.SoftwareID equals Software.ID
                    select new SoftwareForm()
                    {
                        ID = SoftwareForm.ID,
                        Name = SoftwareForm.Name,
                        SoftwareID = Software.ID,
                        SoftwareName = Software.Name
                    }
                   );
        }
    }
}
