/*
 * Planned percent complete for one baseline work package at one week number; the grid class
 * repeats the same four properties.
 */
namespace PMIS.Infrastructure.ViewModels.WeeklyReport
{
    public class WorkPackageWeeklyPlanProgress
    {
        public int ID { get; set; }
        public int WpBaselineID { get; set; }
        public int? WeekNo { get; set; }
        public decimal? PlanPercentComplete { get; set; }
     }
    public class WorkPackageWeeklyPlanProgressForGrid
    {
        public int ID { get; set; }
        public int WpBaselineID { get; set; }
        public int? WeekNo { get; set; }
        public decimal? PlanPercentComplete { get; set; }
    }

 }
