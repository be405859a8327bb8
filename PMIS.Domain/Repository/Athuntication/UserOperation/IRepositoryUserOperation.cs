using PMIS.Infrastructure.ViewModels.Athuntication.UserOperation;
using System.Linq;

namespace PMIS.Domain.Repository.Athuntication.UserOperation
{
    /// <summary>
    /// Direct per-user grants and denials of software operations, optionally bound to a project.
    /// </summary>
    public interface IRepositoryUserOperation
    {
        /// <summary>
        /// Only rows tied to a project are considered, because the implementation inner-joins
        /// Projects on ProjectID.
        /// </summary>
        bool CheckForExist(long UserID, long SoftwareOperationID, System.Guid? ObjectID = null);

        /// <summary>
        /// برای حذف نمودن نقش های حذف شده برای کاربر
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="RoleID"></param>
        /// <param name="DeleteNullData">اگر ستون روول آیدیش نال بود در نظر گرفته شود؟</param>
        /// <returns></returns>
        bool DeleteExistingOperation(long UserID, long RoleID, bool DeleteNullData);
        IQueryable<PMIS.Infrastructure.ViewModels.Athuntication.UserOperation.UserOperation> GetAll();
    }
}
