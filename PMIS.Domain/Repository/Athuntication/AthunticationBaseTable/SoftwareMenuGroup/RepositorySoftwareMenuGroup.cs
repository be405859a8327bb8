/*
 * Lists software menu groups with their display fields and the name of the software they belong
 * to, as a query the caller can extend.
 */
using Microsoft.EntityFrameworkCore;
using System.Data.SqlClient;
using System.Linq;

namespace PMIS.Domain.Repository.Athuntication.AthunticationBaseTable.SoftwareMenuGroup
{
    using PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareMenuGroup;

    public class RepositorySoftwareMenuGroup : IRepositorySoftwareMenuGroup
    {
        protected readonly PMISDBContext Context;

        public RepositorySoftwareMenuGroup(PMISDBContext context)
        {
            Context = context;
        }

        public IQueryable<SoftwareMenuGroup> GetAll()
        {
            // The inner join drops groups whose SoftwareID matches no software row. The projection
            // keeps SortedItem, so callers can still sort by it within the same query.
            return (from SoftwareMenuGroup in Context.SoftwareMenuGroups
                    join Software in Context.Softwares on SoftwareMenuGroup.SoftwareID equals Software.ID
                    select new SoftwareMenuGroup()
                    {
                        ID = SoftwareMenuGroup.ID,
                        Name = SoftwareMenuGroup.Name,
                        EnglishName = SoftwareMenuGroup.EnglishName,
                        SortedItem = SoftwareMenuGroup.SortedItem,
                        Icon = SoftwareMenuGroup.Icon,
                        RouteURL = SoftwareMenuGroup.RouteURL,
                        SoftwareID = Software.ID,
                        SoftwareName = Software.Name
                    }
                    );
        }
    }
}
