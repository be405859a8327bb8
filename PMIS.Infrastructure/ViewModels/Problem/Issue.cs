/*
 * Holds one issue row: lookup ids paired with display names, the raising company, dates kept both
 * as DateTime and as a separate string, solution counts, and attached file and letter details. It
 * is a flat property bag with no logic, so every id-and-name pair and every date-and-string pair
 * is filled, and kept consistent, by whatever code populates it.
 */
using  System;

namespace PMIS.Infrastructure.ViewModels.Problem
{
    public   class Issue
    {
        #region Properties

        public Guid GUID { get; set; }

        public int RaisedByCompanyID { get; set; }

        public string RaisedByCompanyName { get; set; }

        public DateTime RaiseDate { get; set; }

        public string RaiseShamsiDate { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string Cause { get; set; }

        public int IssuePriorityID { get; set; }

        public string IssuePriorityName { get; set; }

        public int IssueTypeID { get; set; }

        public string IssueTypeName { get; set; }

        public int IssueCategoryID { get; set; }

        public string IssueCategoryName { get; set; }

        public int IssueStatusID { get; set; }

        public string IssueStatusName { get; set; }

        public bool isEscalated { get; set; }

        public Guid UserGUID { get; set; }

        public Guid ProjectGUID { get; set; }

        public DateTime CreateDate { get; set; }
        public string CreateShamsiDate { get; set; }

        public int UserTypeID { get; set; }

        /// <summary>
        /// SolutionCount and OpenSolutionCount are nullable and may be null when unset, while
        /// mySolutionCount is a plain int that defaults to 0.
        /// </summary>
        public int? SolutionCount { get; set; }

        public int mySolutionCount { get; set; }

        public int? OpenSolutionCount { get; set; }

        public string FileName { get; set; }

        public Guid WorkPackageGUID { get; set; }

        public string FileTitle { get; set; }

        public string FileLetterNumber { get; set; }
        /// <summary>
        /// The file letter date and type id are nullable, unlike the issue's own dates, so they may
        /// be null when no value is set.
        /// </summary>
        public DateTime? FileLetterDate { get; set; }
        public string FileLetterShamsiDate { get; set; }
        public int? FileLetterTypeID { get; set; }
        public string FileLetterTypeName { get; set; }
        #endregion Properties
    }
}
