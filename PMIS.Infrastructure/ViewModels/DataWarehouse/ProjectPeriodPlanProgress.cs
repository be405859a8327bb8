/*
 * Carries a planned percent per project, report number and work-package type; PlanPercent is an
 * int, so only whole numbers fit.
 */
namespace PMIS.Infrastructure.ViewModels.DataWarehouse
{
    public partial class ProjectPeriodPlanProgress
    {
        public int ProjectID { get; set; }
        public int WorkPackageTypeID { get; set; }
        public int ReportNo { get; set; }
        public int PlanPercent { get; set; }
        public bool isWBS { get; set; }
    }


}
