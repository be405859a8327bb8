/*
 * Exposes roles as an IQueryable of view-model rows, so callers can add filtering and paging
 * before it runs.
 */
using PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.Role;
using System.Linq;

namespace PMIS.Domain.Repository.Athuntication.AthunticationBaseTable.Role
{
    public interface IRepositoryRole
    {
        IQueryable<Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.Role.Role> GetAll();
    }
}
