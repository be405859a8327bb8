/*
 * Holds one row of actual progress for a project at a report number, with optional work-package
 * keys, a percent and a time-behind count.
 */
namespace PMIS.Infrastructure.ViewModels.DataWarehouse
{
    public partial class ProjectPeriodActualProgress
    {
        public int ProjectID { get; set; }
        public int? WorkPackageTypeID { get; set; }
        public int? WorkPackageID { get; set; }
        public int ReportNo { get; set; }
        public decimal ActualPercent { get; set; }
        public int TimeBehind { get; set; }
        public bool isWBS { get; set; }
        public int UserTypeVersion { get; set; }
    }

}
