/*
 * Serves problem-tracking issues in three ways: one entity by GUID, a deferred list of a project's
 * issues, and a count of status 1 issues that a user can see. The list adds names from the lookup
 * tables and, for each issue, counts of its solutions. The calling user's GUID works differently
 * in each. In the list it sets which solutions count as the user's own. In the count it limits the
 * issues to projects the user is linked to, unless the user is an admin or of type 2.
 */
using PMIS.Domain.Entities.Problem;
using System;
using System.Linq;

namespace PMIS.Domain.Repository.Problem
{
    public class RepositoryIssue : IRepositoryIssue
    {
        protected readonly PMISDBContext Context;
        public RepositoryIssue(PMISDBContext context)
        {
            Context = context;
        }
        public Issue GetByGUID(Guid GUID)
        {
            return Context.Issues.Where(w => w.GUID == GUID).FirstOrDefault();
        }

        /// <summary>
        /// Every join is inner, so an issue drops out if its work package, user, raising company,
        /// priority, type, category or status row is missing; the newest CreateDate comes first. An
        /// unknown UserGUID gives UserTypeID 0, which then matches only companies of type 0.
        /// </summary>
        public IQueryable<Infrastructure.ViewModels.Problem.Issue> GetByProjectGUID(Guid ProjectGUID, Guid UserGUID, Boolean isMyTask)
        {
            var cUser = Context.Users.Where(w => w.GUID == UserGUID).FirstOrDefault();
            int UserTypeID = cUser == null ? 0 : cUser.UserTypeID;
            return from Issue in Context.Issues
                   join Project in Context.Projects on Issue.ProjectID equals Project.ID
                   join WorkPackage in Context.WorkPackages on Issue.WorkPackageID equals WorkPackage.ID
                   join User in Context.Users on Issue.UserID equals User.ID
                   join RaisedByCompany in Context.Companies on Issue.RaisedByCompanyID equals RaisedByCompany.ID
                   join IssuePriority in Context.IssuePriorities on Issue.IssuePriorityID equals IssuePriority.ID
                   join IssueType in Context.IssueTypes on Issue.IssueTypeID equals IssueType.ID
                   join IssueCategory in Context.IssueCategories on Issue.IssueCategoryID equals IssueCategory.ID
                   join IssueStatus in Context.IssueStatuses on Issue.IssueStatusID equals IssueStatus.ID
                   where Project.GUID == ProjectGUID
                   orderby Issue.CreateDate descending
                   select new Infrastructure.ViewModels.Problem.Issue
                   {
                       // The three solution counts are subqueries run for each issue. The first
                       // counts all solutions. The second counts those whose responsible company
                       // has the caller's user type. The third counts those whose isForecast is
                       // not false, a flag the history save sets when a completion date falls
                       // after the report's effective date.
                       GUID = Issue.GUID,
                       RaisedByCompanyID = Issue.RaisedByCompanyID,
                       RaisedByCompanyName = RaisedByCompany.Name,
                       RaiseDate = Issue.RaiseDate,
                       RaiseShamsiDate = Issue.RaiseShamsiDate,
                       Title = Issue.Title,
                       Description = Issue.Description,
                       Cause = Issue.Cause,
                       IssuePriorityID = Issue.IssuePriorityID,
                       IssuePriorityName = IssuePriority.Name,
                       IssueTypeID = Issue.IssueTypeID,
                       IssueTypeName = IssueType.Name,
                       IssueCategoryID = Issue.IssueCategoryID,
                       IssueCategoryName = IssueCategory.Name,
                       IssueStatusID = Issue.IssueStatusID,
                       IssueStatusName = IssueStatus.Name,
                       isEscalated = Issue.isEscalated,
                       UserGUID = User.GUID,
                       ProjectGUID = Project.GUID.Value,
                       CreateDate = Issue.CreateDate,
                       CreateShamsiDate = Issue.CreateShamsiDate,
                       UserTypeID = RaisedByCompany.UserTypeID,
                       SolutionCount = Context.Solutions.Where(w => w.IssueID == Issue.ID).Count(),
                       mySolutionCount = Context.Solutions.Where(w => w.IssueID == Issue.ID && w.ResponsibleCompany.UserTypeID == UserTypeID).Count(),
                       OpenSolutionCount = Context.Solutions.Where(w => w.IssueID == Issue.ID && w.isForecast != false).Count(),
                       FileName = Issue.FileName,
                       WorkPackageGUID = WorkPackage.GUID.Value,
                       FileTitle = Issue.FileTitle,
                       FileLetterNumber = Issue.FileLetterNumber,
                       FileLetterDate = Issue.FileLetterDate,
                       FileLetterShamsiDate = Issue.FileLetterShamsiDate,
                       FileLetterTypeID = Issue.FileLetterTypeID
                   };
        }

        /// <summary>
        /// Returns 0 for an unknown user; otherwise counts issues in status 1.
        /// </summary>
        public int GetOpenIssuCount(Guid UserGUID)
        {
            var cUser = Context.Users.Where(w => w.GUID == UserGUID).FirstOrDefault();
            if (cUser == null)
            {
                return 0;
            }
            var OpenIssues = Context.Issues.Where(w => w.IssueStatusID == 1);
            //admin and engineering deputy see all projects, other users their UserProjects
            if (cUser.UserTypeID != (int)CommonPMIS.UserTypeEnum.Admin && cUser.UserTypeID != 2)
            {
                // Keeps an issue only if a UserProjects row links this user to the issue's
                // project.
                OpenIssues = OpenIssues.Where(w => Context.UserProjects.Where(x => x.UserID == cUser.ID && x.ProjectID == w.ProjectID).Count() > 0);
            }
            return OpenIssues.Count();
        }
    }
}
