/*
 * Reports whether a user is linked to a given project within a given software, by querying
 * UserProjects through the injected EF Core context.
 */
using Microsoft.EntityFrameworkCore;
using PMIS.Domain;
using PMIS.Domain.Entities.Athuntication;
using PMIS.Infrastructure.ViewModels.Athuntication;
using System;
using System.Linq;

namespace PMIS.Domain.Repository.Athuntication.UserProject
{
    public class RepositoryUserProject : IRepositoryUserProject
    {
        #region Fields

        protected readonly PMISDBContext Context;

        #endregion

        #region Ctor

        public RepositoryUserProject(PMISDBContext context)
        {
            Context = context;
        }

        #endregion

        #region Method
        #region Check for exist
        public bool CheckForExist(long UserID, long SoftwareID, long ProjectID)
        {
            // All three IDs must match the same row. Count() > 0 runs as a single count query in
            // the database.
            return (from w in Context.UserProjects where w.UserID == UserID && w.ProjectID == ProjectID && w.SoftwareID == SoftwareID select w).Count() > 0;
        }
        #endregion
        #endregion
    }
}
