/*
 * Declares a check of whether a link exists for a given user, software and project.
 */
namespace PMIS.Domain.Repository.Athuntication.UserProject
{
    public interface IRepositoryUserProject
    {
        bool CheckForExist(long UserID, long SoftwareID, long ProjectID);
    }
}
