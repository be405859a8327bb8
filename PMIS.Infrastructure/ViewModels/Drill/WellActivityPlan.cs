/*
 * Shapes well activity plan and progress data for screens. It covers weekly plan rows grouped
 * under a replan GUID, per-report progress rows, and grid rows bundled with report state and a
 * comment. It also has a week summary that splits category figures into three lists. Every type
 * holds only auto-properties, so any rule about which rows can be edited or how percents add up
 * lives in the code that fills them.
 */
using System;
using System.Collections.Generic;

namespace PMIS.Infrastructure.ViewModels.Drill
{
    public partial class WellActivityPlan
    {
        public int ID { get; set; }
        public int WellActivityID { get; set; }
        public string WellActivityName { get; set; }
        public int ReportNO { get; set; }
        public string WeekDate { get; set; }
        public decimal PlanProgress { get; set; }
        public bool CanEdit { get; set; }
    }

    public partial class WellActivityPlanGeneral
    {
        public Guid ProjectReplanGUID { get; set; }
        /// <summary>
        /// Not initialized, so it is null until assigned, and iterating a freshly built instance
        /// throws.
        /// </summary>
        public List<WellActivityPlan> WellActivityPlans { get; set; }
    }


    public partial class WellActivityProgress
    {
        public int ID { get; set; }
        public int WellActivityID { get; set; }
        public string WellActivityTypeName { get; set; }
        public int ProjectReportID { get; set; }
        /// <summary>
        /// Both progress values are nullable, so a row with nothing recorded can carry null rather
        /// than 0.
        /// </summary>
        public decimal? ActualProgress { get; set; }
        public decimal? PlanProgress { get; set; }
        public int UserTypeVersion { get; set; }

    }


    public partial class WellActivityProgressForGrid
    {
        public int ID { get; set; }
        public Guid GUID { get; set; }
        public Guid WellActivityGUID { get; set; }
        public string WellActivityTypeName { get; set; }
        public decimal? ActualProgress { get; set; }
        public decimal? PlanProgress { get; set; }
        public decimal? MinActualPercent { get; set; }
    }


    public partial class WellActivityProgressGeneral
    {
        public int ViewForUserType { set; get; }
        public Guid UserGUID { set; get; }
        public Guid WeeklyReportGUID { set; get; }
        public bool WeekIsClose { set; get; }
        public List<WellActivityProgressForGrid> WellActivityProgresses { set; get; }
        public string Comment { set; get; }

    }


    public partial class CurrentWeekPercent
    {
        public decimal Plan { get; set; }
        public decimal Actual { get; set; }
        /// <summary>
        /// None of the three category lists is initialized, so each is null until set.
        /// </summary>
        public List<CategoryCurrentWeekPercent> PreCategoryCurrentWeekPercent { get; set; }
        public List<CategoryCurrentWeekPercent> PostCategoryCurrentWeekPercent { get; set; }
        public List<CategoryCurrentWeekPercent> CurrentCategoryCurrentWeekPercent { get; set; }
    }
}
