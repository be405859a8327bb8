/*
 * Holds one critical task of a weekly report, with baseline, actual and forecast dates, percent
 * complete and a version number.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.WeeklyReport
{
    public class WR_CriticalTask
    {
        public int ID { get; set; }
        /// <summary>
        /// Unlike the int? IDs, this GUID is not nullable and reads Guid.Empty until set.
        /// </summary>
        public Guid CriticalTaskGuid { get; set; }
        public int? WeeklyReportID { get; set; }
        public int? WorkPackageID { get; set; }
        public string TaskNo { get; set; }
        public string TaskName { get; set; }
        public int? CriticalTaskTypeID { get; set; }
        /// <summary>
        /// Each DateTime? date has a Shamsi string twin; the two are independent properties and
        /// must be filled together.
        /// </summary>
        public DateTime? BaslineTaskStart { get; set; }
        public string BaslineTaskShamsiStart { get; set; }
        public DateTime? BaslineTaskFinish { get; set; }
        public string BaslineTaskShamsiFinish { get; set; }
        public DateTime? ActualTaskStart { get; set; }
        public string ActualTaskShamsiStart { get; set; }
        public DateTime? ActualTaskFinish { get; set; }
        public string ActualTaskShamsiFinish { get; set; }
        public decimal? TaskPercentComplete { get; set; }
        public DateTime? ForecastTaskFinish { get; set; }
        public string ForecastTaskShamsiFinish { get; set; }
        public int? Version { get; set; }
    }
}
