/*
 * Declares an existence check for a role and software-operation pair, plus an IQueryable over
 * role-operation view models for further composition.
 */
using PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.RoleOperation;
using System.Linq;

namespace PMIS.Domain.Repository.Athuntication.AthunticationBaseTable.RoleOperation
{
    public interface IRepositoryRoleOperation
    {
        bool CheckForExist(long RoleID, long SoftwareOperationID);
        IQueryable<Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.RoleOperation.RoleOperation> GetAll();
    }
}
