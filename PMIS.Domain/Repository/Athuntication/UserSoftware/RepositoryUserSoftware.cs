/*
 * Checks and lists which software each user is linked to, through an injected EF Core context.
 * GetAll returns a deferred query that pairs each link with its user's display name and its
 * software.
 */
using Microsoft.EntityFrameworkCore;
using PMIS.Domain;
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.Athuntication.AthunticationBaseTable;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Infrastructure.ViewModels.Athuntication;
using PMIS.Infrastructure.ViewModels.Athuntication.UserSoftware;
using System;
using System.Linq;

namespace PMIS.Domain.Repository.Athuntication.UserSoftware
{
    public class RepositoryUserSoftware : IRepositoryUserSoftware
    {
        #region Fields

        protected readonly PMISDBContext Context;

        #endregion

        #region Ctor

        public RepositoryUserSoftware(PMISDBContext context)
        {
            Context = context;
        }

        #endregion

        #region Methods
        #region Check for exist
        public bool CheckForExist(long UserID, long SoftwareID)
        {
            // True when at least one link row exists for this user and software. The count runs in
            // the database.
            return (from w in Context.UserSoftwares where w.UserID == UserID && w.SoftwareID == SoftwareID select w).Count() > 0;
        }
        #endregion

        #region get all
        public IQueryable<Infrastructure.ViewModels.Athuntication.UserSoftware.UserSoftware> GetAll()
        {
            // Both joins are inner, so a link whose user or software row is missing is left out.
            // UserName joins name, family and login ID, as in "N F - 12".
            return from UserSoftware in Context.UserSoftwares
                   join User in Context.Users on UserSoftware.UserID equals User.ID
                   join Software in Context.Softwares on UserSoftware.SoftwareID equals Software.ID
                   select new Infrastructure.ViewModels.Athuntication.UserSoftware.UserSoftware()
                   {
                       ID = UserSoftware.ID,
                       SoftwareID = Software.ID,
                       SoftwareName = Software.Name,
                       UserName = User.Name + " " + User.Family +" - "+ User.UserID
                   };
        }

        #endregion

        #endregion
    }
}
