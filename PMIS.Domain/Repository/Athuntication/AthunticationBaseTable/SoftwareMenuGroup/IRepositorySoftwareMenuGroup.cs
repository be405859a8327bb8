/*
 * Exposes software menu groups as an IQueryable of view-model rows for callers to compose.
 */
using System.Linq;

namespace PMIS.Domain.Repository.Athuntication.AthunticationBaseTable.SoftwareMenuGroup
{
    public interface IRepositorySoftwareMenuGroup
    {
        IQueryable<PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareMenuGroup.SoftwareMenuGroup> GetAll();
    }
}
