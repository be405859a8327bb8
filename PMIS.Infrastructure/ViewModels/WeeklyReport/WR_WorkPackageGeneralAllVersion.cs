/*
 * Is the same wrapper as WR_WorkPackageGeneral but over WR_WorkPackageForGridAllVersion rows, with
 * the user type property named ViewForUserType instead of ViewForUserTypeID. CurrentWeekPercent
 * pairs a plan and an actual percent, both non-nullable decimals that default to 0.
 */
using System;
using System.Collections.Generic;

namespace PMIS.Infrastructure.ViewModels.WeeklyReport
{
    public class WR_WorkPackageGeneralAllVersion
    {
        public bool IsWBS { get; set; }
        public int ViewForUserType { get; set; }
        public Guid UserGUID { get; set; }
        public Guid WeeklyReportGUID { get; set; }
        public bool WeekIsClose { get; set; }

        public List<WR_WorkPackageForGridAllVersion> WR_WorkPackages { get; set; }
        public string Comment { get; set; }
    }

    public class CurrentWeekPercent
    {
        public decimal Plan { get; set; }
        public decimal Actual { get; set; }
    }
}
