/*
 * Has the same columns as WorkPackageBaselineForExcel plus a WorkPackageBaselineID, an int that
 * defaults to 0 when no baseline id is set.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.ProjectInfo
{
    public class WorkPackageBaselineForExcelTemp
    {
        public int WorkPackageBaselineID { get; set; }

        public Guid WorkPackageGUID { get; set; }

        public string WorkPackageNo { get; set; }

        public string WorkPackageName { get; set; }

        public string WpBaselineShamsiStart { get; set; }

        public DateTime? WpBaselineStart { get; set; }

        public string WpBaselineShamsiFinish { get; set; }

        public DateTime? WpBaselineFinish { get; set; }

        public decimal? WpPrice { get; set; }
    }
}
