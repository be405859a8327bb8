/*
 * Planned percent complete for one week of a work package baseline, keyed by baseline ID and week
 * number, with the week date as text and a CanEdit flag.
 */
namespace PMIS.Infrastructure.ViewModels.ProjectInfo
{
    public class WorkPackageWeeklyPlanProgress
    {
        #region Properties
        public int WorkPackageBaselineID { get; set; }
        public int WeekNO { get; set; }
        public string WeekDate { get; set; }
        public decimal PlanPercentComplete { get; set; }

        public bool CanEdit { get; set; }

        #endregion Properties
    }
}
