/*
 * Reads the solutions attached to issues, either as one entity by GUID or as a deferred query that
 * lists an issue's solutions with the names of the responsible company and the status.
 */
using PMIS.Domain.Entities.Problem;
using System;
using System.Linq;

namespace PMIS.Domain.Repository.Problem
{
    public class RepositorySolution: IRepositorySolution
    {
        protected readonly PMISDBContext Context;
        public RepositorySolution(PMISDBContext context)
        {
            Context = context;
        }
        public Solution GetByGUID(Guid GUID)
        {
            return Context.Solutions.Where(w => w.GUID == GUID).FirstOrDefault();
        }

        /// <summary>
        /// Inner joins drop any solution whose issue, responsible company or status row is missing.
        /// No ordering is applied, so the database decides the row order.
        /// </summary>
        public IQueryable<Infrastructure.ViewModels.Problem.Solution> GetByIssueGUID(Guid IssueGUID)
        {
            return from Solution in Context.Solutions
                   join Issue in Context.Issues on Solution.IssueID equals Issue.ID
                   join ResponsibleCompany in Context.Companies on Solution.ResponsibleCompanyID equals ResponsibleCompany.ID
                   join SolutionStatus in Context.SolutionStatuses on Solution.SolutionStatusID equals SolutionStatus.ID
                   where Issue.GUID == IssueGUID
                   select new Infrastructure.ViewModels.Problem.Solution
                   {
                       // UserTypeID comes from the responsible company. UserTypeName, isForecast
                       // and the completion dates are the summary values that the solution-history
                       // save copies onto the solution each time a new history entry is added.
                       // They therefore reflect the last added entry rather than the company.
                       GUID = Solution.GUID,
                       IssueGUID = Issue.GUID,
                       SolutionStatusID = Solution.SolutionStatusID,
                       SolutionStatusName = SolutionStatus.Name,
                       ResponsibleCompanyID = Solution.ResponsibleCompanyID,
                       ResponsibleCompanyName = ResponsibleCompany.Name,
                       UserTypeID = ResponsibleCompany.UserTypeID,
                       Title = Solution.Title,
                       Description = Solution.Description,
                       DueDate = Solution.DueDate,
                       DueShamsiDate = Solution.DueShamsiDate,
                       CausingChange = Solution.CausingChange,
                       CompletionShamsiDate = Solution.CompletionShamsiDate,
                       isForecast = Solution.isForecast,
                       UserTypeName = Solution.UserTypeName,
                       FileName = Solution.FileName,
                       FileTitle = Solution.FileTitle,
                       FileLetterNumber = Solution.FileLetterNumber,
                       FileLetterDate = Solution.FileLetterDate,
                       FileLetterShamsiDate = Solution.FileLetterShamsiDate,
                       FileLetterTypeID = Solution.FileLetterTypeID
                   };
        }
    }
}
