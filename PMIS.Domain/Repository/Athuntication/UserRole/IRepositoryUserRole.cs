using PMIS.Infrastructure.ViewModels.Athuntication.UserRole;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PMIS.Domain.Repository.Athuntication.UserRole
{
    /// <summary>
    /// Assignments of roles to users, optionally bound to a project.
    /// </summary>
    public interface IRepositoryUserRole
    {
        /// <summary>
        /// The implementation inner-joins Projects, so an assignment with no project is never
        /// found.
        /// </summary>
        bool CheckForExist(long UserID, long RoleID, Guid? ProjectGUID = null);

        /// <summary>
        /// برای حذف نمودن نقش های حذف شده برای کاربر
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="RoleID"></param>
        /// <param name="DeleteNullData">اگر ستون پروژه آیدیش نال بود در نظر گرفته شود؟</param>
        /// <returns></returns>
        bool DeleteExistingRole(long UserID, long RoleID, bool DeleteNullData);

        /// <summary>
        /// Deferred query over assignments joined with user, role, software and an optional
        /// project.
        /// </summary>
        IQueryable<PMIS.Infrastructure.ViewModels.Athuntication.UserRole.UserRole> GetAll();

        /// <summary>
        /// Returns role IDs the user holds in the given software, across all project scopes.
        /// </summary>
        List<int> GetUserRoles(int UserID, int SoftwareID);
    }
}
