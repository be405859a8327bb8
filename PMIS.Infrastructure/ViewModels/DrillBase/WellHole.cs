/*
 * Describes one hole section of a well. Hole, casing and hole type each appear as an ID and name
 * pair. The row also holds planned and real depths, start and end points, non-productive time,
 * entry and approval details, and permission flags. The export type keeps the display columns and
 * leaves out the IDs, GUIDs and flags.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.DrillBase
{
    public partial class WellHole
    {

        public int ID { get; set; }
        public Guid? GUID { get; set; }
        public Guid WellGUID { get; set; }
        public string WellName { get; set; }
        public string WellLocation { get; set; }

        public int HoleID { get; set; }
        public string HoleName { get; set; }

        public int CasingID { get; set; }
        public string CasingName { get; set; }

        public int HoleTypeID { get; set; }
        public string HoleTypeName { get; set; }
        public decimal HoleDepthEnd { get; set; }

        /// <summary>
        /// Each point in time is split into a nullable date, a separate string date and a nullable
        /// TimeSpan, so code that combines them must handle any part being null.
        /// </summary>
        public DateTime? StartDate { get; set; }
        public string StartShamsiDate { get; set; }
        public TimeSpan? StartTime { get; set; }

        public DateTime? EndDate { get; set; }
        public string EndShamsiDate { get; set; }
        public TimeSpan? EndTime { get; set; }

        /// <summary>
        /// RealExactDepth and HoleDepthEnd default to 0 when unset.
        /// </summary>
        public decimal RealExactDepth { get; set; }
        public int NonProductiveTime { get; set; }


        public DateTime? EntryDate { get; set; }
        public string EntryShamsiDate { get; set; }

        public DateTime? ApproveDate { get; set; }
        public string ApproveShamsiDate { get; set; }

        /// <summary>
        /// A bool?, so it has three states, null, true and false, unlike the plain bool flags
        /// below.
        /// </summary>
        public bool? isApprove { get; set; }
        public bool CanEdit { get; set; }
        public bool CanApprove { get; set; }
        public bool IsAdmin { get; set; }
        public bool IsStarted { get; set; }

    }

    public partial class WellHoleForExport
    {
        public string WellName { get; set; }
        public string HoleTypeName { get; set; }
        public string HoleName { get; set; }
        public string CasingName { get; set; }
        public string StartShamsiDate { get; set; }
        public DateTime? StartDate { get; set; }
        public TimeSpan? StartTime { get; set; }
        public string EndShamsiDate { get; set; }
        public DateTime? EndDate { get; set; }
        public TimeSpan? EndTime { get; set; }
        public decimal HoleDepthEnd { get; set; }
        public decimal RealExactDepth { get; set; }
        public int NonProductiveTime { get; set; }

    }
}
