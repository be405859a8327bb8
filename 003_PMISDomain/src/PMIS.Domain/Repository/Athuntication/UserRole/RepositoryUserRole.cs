using Microsoft.EntityFrameworkCore;
using PMIS.Domain;
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Infrastructure.ViewModels.Athuntication;
using PMIS.Infrastructure.ViewModels.Athuntication.Role;
using PMIS.Infrastructure.ViewModels.Athuntication.UserRole;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PMIS.Domain.Repository.Athuntication.UserRole
{
    public class RepositoryUserRole : IRepositoryUserRole
    {
        #region Fields

        protected readonly PMISDBContext Context;

        #endregion

        #region Ctor

        public RepositoryUserRole(PMISDBContext context)
        {
            Context = context;
        }

        #endregion

        #region Methods

        public bool CheckForExist(long UserID, long RoleID, Guid? ProjectGUID)
        {
            return (from UserRole in Context.UserRoles
                    join Project in Context.Projects on UserRole.ProjectID equals Project.ID
                    where UserRole.UserID == UserID && UserRole.RoleID == RoleID && Project.GUID == ProjectGUID
                    select UserRole).Count() > 0;
        }

        public bool DeleteExistingRole(long UserID, long RoleID, bool DeleteNullData)
        {
            IQueryable<Domain.Entities.Athuntication.UserRole> x;

            if (DeleteNullData)
            {
                x =
                  (from w in Context.UserRoles
                   where w.UserID == UserID && w.RoleID == RoleID && w.ProjectID == null
                   select w);
            }
            else
            {
                x =
                  (from w in Context.UserRoles
                   where w.UserID == UserID && w.RoleID == RoleID
                   select w);
            }
            Context.UserRoles.RemoveRange(x);
            return true;
        }

        public List<int> GetUserRoles(int UserID, int SoftwareID)
        {
            return (from UserRole in Context.UserRoles
                   join Role in Context.Roles on UserRole.RoleID equals Role.ID
                   where UserRole.UserID == UserID && Role.SoftwareID == SoftwareID
                   select UserRole.RoleID).ToList();
        }

        #endregion
    }
}
