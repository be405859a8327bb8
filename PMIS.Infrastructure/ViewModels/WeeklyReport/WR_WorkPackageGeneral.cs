/*
 * Wraps a weekly report's work package rows together with the report and user keys, the viewing
 * user type, the WBS and week-closed flags, and a comment. The list is null until it is assigned.
 */
using System;
using System.Collections.Generic;

namespace PMIS.Infrastructure.ViewModels.WeeklyReport
{
   public class WR_WorkPackageGeneral
    {
        public bool IsWBS { get; set; }
        public int ViewForUserTypeID { get; set; }
        public Guid UserGUID { get; set; }
        public Guid WeeklyReportGUID { get; set; }
        public bool WeekIsClose { get; set; }

        public List<WR_WorkPackageForGrid> WR_WorkPackages { get; set; }
        public string Comment { get; set; }
    }
}
