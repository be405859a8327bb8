/*
 * Grid row for a work package in a weekly report, showing three versions side by side. The plan
 * block holds the weekly plan percent, the plan start and finish with their passed flags, and the
 * plan percent complete. Three parallel blocks, unsuffixed, suffixed 1 and suffixed 2, then repeat
 * the same eleven fields: temp, actual and string start and finish, actual percent, minimum actual
 * percent, minimum SPI, and two flags marking forecast dates.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.WeeklyReport
{
    public class WR_WorkPackageForGridAllVersion
    {
        public int ID { get; set; }
        public Guid GUID { get; set; }
        public string WPNO { get; set; }
        public string WPName { get; set; }
        public string SPIReasone { get; set; }
        public decimal? WeeklyPlanPercent { get; set; }
        public DateTime? PlanStartData { get; set; }
        /// <summary>
        /// PlanStartPassed and PlanFinishPassed are plain bools that default to false; nothing here
        /// computes them from the plan dates.
        /// </summary>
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
        public string ShamsiFinish { get; set; }
        public decimal? ActualPercentComplete { get; set; }
        public decimal? MinActualPercent { get; set; }
        public decimal? MinSPI { get; set; }
        /// <summary>
        /// The forecast flags are plain bools, so an unset row reads as not forecast.
        /// </summary>
        public bool StartDateISForecast { get; set; }
        public bool FinishDateISForecast { get; set; }

        /// <summary>
        /// This block mirrors the unsuffixed block field for field under names ending in 1.
        /// </summary>
        public DateTime? TempStart1 { get; set; }
        public DateTime? Start1 { get; set; }
        public string ShamsiStart1 { get; set; }
        public DateTime? TempFinish1 { get; set; }
        public DateTime? Finish1 { get; set; }
        public string ShamsiFinish1 { get; set; }
        public decimal? ActualPercentComplete1 { get; set; }
        public decimal? MinActualPercent1 { get; set; }
        public decimal? MinSPI1 { get; set; }
        public bool StartDateISForecast1 { get; set; }
        public bool FinishDateISForecast1 { get; set; }

        /// <summary>
        /// These are the same eleven fields again with suffix 2; a change to the shape of any one
        /// block has to be repeated in the other two to keep them parallel.
        /// </summary>
        public DateTime? TempStart2 { get; set; }
        public DateTime? Start2 { get; set; }
        public string ShamsiStart2 { get; set; }
        public DateTime? TempFinish2 { get; set; }
        public DateTime? Finish2 { get; set; }
        public string ShamsiFinish2 { get; set; }
        public decimal? ActualPercentComplete2 { get; set; }
        public decimal? MinActualPercent2 { get; set; }
        public decimal? MinSPI2 { get; set; }
        public bool StartDateISForecast2 { get; set; }
        public bool FinishDateISForecast2 { get; set; }
    }
}
