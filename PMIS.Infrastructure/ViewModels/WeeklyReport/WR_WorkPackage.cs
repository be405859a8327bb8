/*
 * Defines three views of a work package within a weekly report. There is a stored row with actual
 * and forecast dates and percents, and a grid row that adds plan data, date-picker flags and lower
 * bounds for display. The third is an export row with the printable subset. The classes are plain
 * properties with no shared state or checks; any relation among them, such as the export row
 * repeating grid field names, is kept by whatever code copies values across.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.WeeklyReport
{
    public class WR_WorkPackage
    {
        public int ID { get; set; }
        public int? WorkPackageID { get; set; }
        public int? WeeklyReportID { get; set; }
        public DateTime? ActualStart { get; set; }
        public string ActualShmasiStart { get; set; }
        public DateTime? ActualFinish { get; set; }
        public string ActualShmasiFinish { get; set; }
        public DateTime? ForecastStart { get; set; }
        public string ForecastShamsiStart { get; set; }
        public DateTime? ForecastFinish { get; set; }
        public string ForecastShmasiFinish { get; set; }
        public decimal? ActualPercentComplete { get; set; }
        public decimal? ForecastPercentComplete { get; set; }
        public int? WrWpVersion { get; set; }
    }
    /// <summary>
    /// Start, Finish, their Temp and Shamsi forms and the plan dates are independent properties, so
    /// nothing here checks that a start falls before its finish.
    /// </summary>
    public class WR_WorkPackageForGrid
    {
        public int ID { get; set; }
        public Guid GUID { get; set; }
        public string WPNO { get; set; }
        public string WPName { get; set; }
        public string SPIReasone { get; set; }
        public decimal? WeeklyPlanPercent { get; set; }
        public DateTime? PlanStartData { get; set; }
        public bool PlanStartPassed { get; set; }
        public string PlanShamsiStartData { get; set; }
        public DateTime? PlanFinishData { get; set; }
        public bool PlanFinishPassed { get; set; }
        public string PlanShamsiFinishData { get; set; }
        public decimal? PlanPercentComplete { get; set; }
        public DateTime? TempStart { get; set; }
        public DateTime? Start { get; set; }
        public string ShamsiStart { get; set; }
        public DateTime? TempFinish { get; set; }
        public DateTime? Finish { get; set; }
        public bool ShowDatePicker { get; set; }
        public bool ShowFinishDatePicker { get; set; }
        public string ShamsiFinish { get; set; }
        public decimal? ActualPercentComplete { get; set; }
        /// <summary>
        /// MinActualPercent and MinSPI are only stored; the class does not compare
        /// ActualPercentComplete against them.
        /// </summary>
        public decimal? MinActualPercent { get; set; }
        public decimal? MinSPI { get; set; }
        public bool StartDateISForecast { get; set; }
        public bool FinishDateISForecast { get; set; }
    }
    /// <summary>
    /// Property names match WR_WorkPackageForGrid, so a copier matching by name could fill it;
    /// passed to ToDataTable, each property becomes one column.
    /// </summary>
    public class WR_WorkPackageForExport
    {
        public string WPNO { get; set; }
        public string WPName { get; set; }
        public string PlanShamsiStartData { get; set; }
        public DateTime? PlanStartData { get; set; }
        public string PlanShamsiFinishData { get; set; }
        public DateTime? PlanFinishData { get; set; }
        public decimal? PlanPercentComplete { get; set; }
        public string ShamsiStart { get; set; }
        public DateTime? Start { get; set; }
        public string ShamsiFinish { get; set; }
        public DateTime? Finish { get; set; }
        public decimal? ActualPercentComplete { get; set; }
        public string SPIReasone { get; set; }
    }
}
