/*
 * Declares an existence check for a user and software pair, and an IQueryable over user-software
 * view models.
 */
using PMIS.Infrastructure.ViewModels.Athuntication.UserSoftware;
using System.Linq;

namespace PMIS.Domain.Repository.Athuntication.UserSoftware
{
    public interface IRepositoryUserSoftware
    {
        bool CheckForExist(long UserID, long SoftwareID);
        IQueryable<PMIS.Infrastructure.ViewModels.Athuntication.UserSoftware.UserSoftware> GetAll();
    }
}
