/*
 * Spreadsheet export row for a work package in a weekly report, with plan, actual and forecast
 * dates, percent values and the user type name. The plan dates are all strings, while the actual
 * and forecast dates each pair a string with a nullable DateTime. Every percent value is a
 * nullable decimal, so a row may leave any of them empty.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.WeeklyReport
{
    public class WR_WorkPackageExcelExport
    {
        public string WPNO { get; set; }
        public string WPName { get; set; }

        public string PlanShamsiStartData { get; set; }
        public string PlanStartData { get; set; }
        public string PlanShamsiFinishData { get; set; }
        public string PlanFinishData { get; set; }
        public decimal? PlanPercentComplete { get; set; }

        public decimal? WeeklyPlanPercent { get; set; }

        public string ShamsiStart { get; set; }
        public DateTime? Start { get; set; }
        public string ShamsiFinish { get; set; }
        public DateTime? Finish { get; set; }

        public string ForecastShamsiStart { get; set; }
        public DateTime? ForecastStart { get; set; }
        public string ForecastShamsiFinish { get; set; }
        public DateTime? ForecastFinish { get; set; }

        public decimal? ActualPercentComplete { get; set; }

        public string UserTypeName { get; set; }
    }
}
