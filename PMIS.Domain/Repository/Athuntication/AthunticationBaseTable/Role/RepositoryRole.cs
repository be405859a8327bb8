/*
 * Exposes roles together with the name of the software each belongs to, as a query the caller can
 * still filter, page or run.
 */
using Microsoft.EntityFrameworkCore;
using System.Data.SqlClient;
using System.Linq;

namespace PMIS.Domain.Repository.Athuntication.AthunticationBaseTable.Role
{
    using PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.Role;

    public class RepositoryRole : IRepositoryRole
    {
        protected readonly PMISDBContext Context;

        public RepositoryRole(PMISDBContext context)
        {
            Context = context;
        }

        public IQueryable<Role> GetAll()
        {
            // The inner join leaves out any role whose SoftwareID has no matching software row.
            return (from Role in Context.Roles
                    join Software in Context.Softwares on Role.SoftwareID equals Software.ID
                    select new Role()
                    {
                        ID = Role.ID,
                        Name = Role.Name,
                        SoftwareID = Software.ID,
                        SoftwareName = Software.Name
                    }
                   );
        }
    }
}
