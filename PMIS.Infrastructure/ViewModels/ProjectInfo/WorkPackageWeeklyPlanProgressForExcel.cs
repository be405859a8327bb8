/*
 * Spreadsheet row for one week of planned progress. PlanPercentComplete is required, while
 * RealPercentComplete is nullable and may be absent; the week date appears as two separate
 * strings.
 */
namespace PMIS.Infrastructure.ViewModels.ProjectInfo
{
   public class WorkPackageWeeklyPlanProgressForExcel
    {
        public int WeekNO { get; set; }
        public string WeekDateShamsi { get; set; }
        public string WeekDate { get; set; }
        public decimal PlanPercentComplete { get; set; }
        public decimal? RealPercentComplete { get; set; }
    }
}
