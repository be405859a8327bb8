/*
 * Reads and removes a user's role assignments, each optionally tied to a project, through an
 * injected EF Core context. CheckForExist tests for a project-scoped assignment, and
 * DeleteExistingRole marks rows for removal without saving. GetAll builds a deferred, flattened
 * view, and GetUserRoles returns the role IDs a user holds within one software.
 */
using Microsoft.EntityFrameworkCore;
using PMIS.Domain;
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Infrastructure.ViewModels.Athuntication;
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

        /// <summary>
        /// The inner join to Projects means assignments without a ProjectID never match, so only
        /// roles scoped to the project with this GUID count.
        /// </summary>
        public bool CheckForExist(long UserID, long RoleID, Guid? ProjectGUID)
        {
            return (from UserRole in Context.UserRoles
                    join Project in Context.Projects on UserRole.ProjectID equals Project.ID
                    where UserRole.UserID == UserID && UserRole.RoleID == RoleID && Project.GUID == ProjectGUID
                    select UserRole).Count() > 0;
        }

        /// <summary>
        /// This only marks rows as deleted, so the caller must save the context, and it always
        /// returns true. DeleteNullData limits removal to the unscoped row; otherwise rows for
        /// every project go too.
        /// </summary>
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

        public IQueryable<Infrastructure.ViewModels.Athuntication.UserRole.UserRole> GetAll()
        {
            // The left join keeps roles without a project, leaving ProjectName null. A missing
            // user, role or software row drops the assignment.
            return from UserRole in Context.UserRoles
                   join User in Context.Users on UserRole.UserID equals User.ID
                   join Role in Context.Roles on UserRole.RoleID equals Role.ID
                   join Software in Context.Softwares on Role.SoftwareID equals Software.ID
                   join Project in Context.Projects on UserRole.ProjectID equals (int?)Project.ID into Projects
                   from Project in Projects.DefaultIfEmpty()
                   select new Infrastructure.ViewModels.Athuntication.UserRole.UserRole()
                   {
                       ID = UserRole.ID,
                       UserName = User.Name + " " + User.Family + " - " + User.UserID,
                       RoleID = Role.ID,
                       RoleName = Role.Name,
                       SoftwareID = Software.ID,
                       SoftwareName = Software.Name,
                       ProjectName = Project.ProjectSubject
                   };
        }

        /// <summary>
        /// There is no Distinct, so a role assigned for several projects appears once per
        /// assignment row.
        /// </summary>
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
