/*
 * Records each well's drilling status per report in three nullable slots named Pre, Current and
 * Post. The grid row widens this with well, rig, depth and capacity details, the status names, and
 * a second set of Last status IDs. The export row keeps only the display columns, and the general
 * container groups grid rows with report state. All types are plain auto-property holders.
 */
using System;
using System.Collections.Generic;

namespace PMIS.Infrastructure.ViewModels.Drill
{
    public partial class WellStatusReport
    {
        public int ID { get; set; }
        public Guid GUID { get; set; }
        public int ProjectReportID { get; set; }
        public int WellID { get; set; }
        /// <summary>
        /// Each of the three status IDs is nullable, so any of them can be unset on its own.
        /// </summary>
        public int? PreWellDrillingStautsID { get; set; }
        public int? CurrentWellDrillingStautsID { get; set; }
        public int? PostWellDrillingStautsID { get; set; }
        public int UserTypeVersion { get; set; }
    }

    public partial class WellStatusReportForGrid
    {
        public int ID { get; set; }
        public Guid GUID { get; set; }
        public Guid WellGUID { get; set; }
        public string WellName { get; set; }
        public string WellTypeName { get; set; }
        public string WellLocation { get; set; }
        public string RigName { get; set; }
        public decimal? DrillDepthPlan { get; set; }
        public decimal? DrillDepthProgress { get; set; }
        public long? EstimatedDrillingDuration { get; set; }
        public long? RealizedCapacity { get; set; }
        /// <summary>
        /// HasHole, HasMilestone and HasDrilling are plain bools, so they read false when not
        /// filled.
        /// </summary>
        public bool HasHole { get; set; }
        public bool HasMilestone { get; set; }
        public bool HasDrilling { get; set; }
        public int? PreWellDrillingStautsID { get; set; }
        public int? CurrentWellDrillingStautsID { get; set; }
        public int? PostWellDrillingStautsID { get; set; }
        public string PreWellDrillingStautsName { get; set; }
        public string CurrentWellDrillingStautsName { get; set; }
        public string PostWellDrillingStautsName { get; set; }


        /// <summary>
        /// Kept apart from the three status IDs above, so one grid row can hold two sets of status
        /// IDs at once.
        /// </summary>
        public int? LastPreWellDrillingStautsID { get; set; }
        public int? LastCurrentWellDrillingStautsID { get; set; }
        public int? LastPostWellDrillingStautsID { get; set; }
        
    }

    public partial class WellStatusReportForExport
    {
        public string WellName { get; set; }
        public string WellTypeName { get; set; }
        public string WellLocation { get; set; }
        public string RigName { get; set; }
        /// <summary>
        /// Nullable, so an export row can carry no depth instead of 0.
        /// </summary>
        public decimal? DrillDepthPlan { get; set; }
        public decimal? DrillDepthProgress { get; set; }
        public string PreWellDrillingStautsName { get; set; }
        public string CurrentWellDrillingStautsName { get; set; }
        public string PostWellDrillingStautsName { get; set; }
    }

    public partial class WellStatusReportGeneral
    {
        public int ViewForUserTypeID { set; get; }
        public Guid UserGUID { set; get; }
        public Guid WeeklyReportGUID { set; get; }
        public bool WeekIsClose { set; get; }
        /// <summary>
        /// Null until assigned.
        /// </summary>
        public List<WellStatusReportForGrid> WellStatusReports { set; get; }
    }
}
