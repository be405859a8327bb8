/*
 * Describes a solution to an issue with its status, responsible company, user type, due and
 * completion dates, and an optional attached letter file. FilterSolution selects solutions by
 * issue and status.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.Problem
{
    public partial class Solution
    {
        //Solution
        public Guid? GUID { get; set; }
        public Guid IssueGUID { get; set; }
        public Guid UserGUID { get; set; }
        public int SolutionStatusID { get; set; }
        public string SolutionStatusName { get; set; }
        public int ResponsibleCompanyID { get; set; }
        public string ResponsibleCompanyName { get; set; }
        public int UserTypeID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// A non-nullable DateTime, so an unset value is DateTime.MinValue, while FileLetterDate is
        /// nullable.
        /// </summary>
        public DateTime DueDate { get; set; }
        public string DueShamsiDate { get; set; }
        public bool CausingChange { get; set; }
        public string CompletionShamsiDate { get; set; }
        /// <summary>
        /// A bool?, so unlike SolutionHistory.isForecast it can be null.
        /// </summary>
        public bool? isForecast { get; set; }



        public string UserTypeName { get; set; }

        public string FileName { get; set; }
        public string FileTitle { get; set; }
        public string FileLetterNumber { get; set; }
        public DateTime? FileLetterDate { get; set; }
        public string FileLetterShamsiDate { get; set; }
        public int? FileLetterTypeID { get; set; }
        public string FileLetterTypeName { get; set; }
    }

    public partial class FilterSolution
    {
        public Guid IssueGUID { get; set; }
        public int SolutionStatusID { get; set; }
    }
}
