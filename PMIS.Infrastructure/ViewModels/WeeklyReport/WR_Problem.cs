/*
 * Records one problem raised in a weekly report: its description, proposed solution, who executes
 * it and by when, its status and a version number.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.WeeklyReport
{
    public class WR_Problem
    {
        public int ID { get; set; }
        /// <summary>
        /// GUID is nullable here, so a row may carry none.
        /// </summary>
        public Guid? GUID { get; set; }
        public int? WeeklyReportID { get; set; }
        public int? ProblemID { get; set; }
        public int? ProblemTypeID { get; set; }
        public string ProblemDescription { get; set; }
        public string ProblemSolution { get; set; }
        public string SolutionExecutor { get; set; }
        public DateTime? SolutionDate { get; set; }
        public string SolutionShamsiDate { get; set; }
        public int? ProblemStatusID { get; set; }
        public int? ProblemVersion { get; set; }
    }
}
