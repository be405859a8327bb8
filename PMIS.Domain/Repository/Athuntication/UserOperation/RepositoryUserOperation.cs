/*
 * Reads and removes a user's grants of software operations, each optionally tied to a project,
 * through an injected EF Core context. CheckForExist tests for a project-scoped grant.
 * DeleteExistingOperation marks rows for removal without saving them. GetAll builds a deferred
 * query that flattens each grant with its user, operation, form, software and optional project.
 */
using Microsoft.EntityFrameworkCore;
using PMIS.Domain;
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Infrastructure.ViewModels.Athuntication;
using System;
using System.Linq;

namespace PMIS.Domain.Repository.Athuntication.UserOperation
{
    public class RepositoryUserOperation : IRepositoryUserOperation
    {
        #region Fields

        protected readonly PMISDBContext Context;

        #endregion

        #region Ctor

        public RepositoryUserOperation(PMISDBContext context)
        {
            Context = context;
        }

        #endregion

        #region Method

        /// <summary>
        /// The inner join to Projects means a grant with no ProjectID never counts, so this only
        /// reports grants scoped to the project with the given GUID. Count() &gt; 0 runs as one
        /// count query in the database.
        /// </summary>
        public bool CheckForExist(long UserID, long SoftwareOperationID, Guid? ProjectGUID)
        {
            return (from UserOperation in Context.UserOperations
                    join Project in Context.Projects on UserOperation.ProjectID equals Project.ID
                    where UserOperation.UserID == UserID && UserOperation.SoftwareOperationID == SoftwareOperationID && Project.GUID == ProjectGUID
                    select UserOperation).Count() > 0;
        }

        /// <summary>
        /// This only marks matching rows as deleted on the context, so the caller must save
        /// changes. It returns true even when nothing matched.
        /// </summary>
        public bool DeleteExistingOperation(long UserID, long SoftwareOperationID, bool DeleteNullData)
        {
            IQueryable<Domain.Entities.Athuntication.UserOperation> x;
            // True removes only the grant that has no project; false also removes the grant for
            // every project.
            if (DeleteNullData)
            {
                x =
                  (from w in Context.UserOperations
                   where w.UserID == UserID && w.SoftwareOperationID == SoftwareOperationID && w.ProjectID == null
                   select w);
            }
            else
            {
                x =
                  (from w in Context.UserOperations
                   where w.UserID == UserID && w.SoftwareOperationID == SoftwareOperationID
                   select w);
            }
            Context.UserOperations.RemoveRange(x);
            return true;
        }

        public IQueryable<Infrastructure.ViewModels.Athuntication.UserOperation.UserOperation> GetAll()
        {
            // The left join on Project keeps grants without a project and leaves ProjectName null.
            // The other joins are inner, so a grant missing its user, operation, form or software
            // row is dropped. Callers can filter or page the deferred query before it runs.
            return from UserOperation in Context.UserOperations
                   join User in Context.Users on UserOperation.UserID equals User.ID
                   join SoftwareOperation in Context.SoftwareOperations on UserOperation.SoftwareOperationID equals SoftwareOperation.ID
                   join SoftwareForm in Context.SoftwareForms on SoftwareOperation.SoftwareFormID equals SoftwareForm.ID
                   join Software in Context.Softwares on SoftwareForm.SoftwareID equals Software.ID
                   join Project in Context.Projects on UserOperation.ProjectID equals (int?)Project.ID into Projects
                   from Project in Projects.DefaultIfEmpty()
                   select new Infrastructure.ViewModels.Athuntication.UserOperation.UserOperation()
                   {
                       ID = UserOperation.ID,
                       UserName = User.Name + " " + User.Family + " - " + User.UserID,
                       SoftwareID = Software.ID,
                       SoftwareName = Software.Name,
                       SoftwareFormID = SoftwareForm.ID,
                       SoftwareFormName = SoftwareForm.Name,
                       SoftwareOperationID = SoftwareOperation.ID,
                       SoftwareOperationName = SoftwareOperation.Name,
                       ProjectName = Project.ProjectSubject,
                       Granted = UserOperation.Granted
                   };
        }

        #endregion
    }
}
