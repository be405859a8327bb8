/*
 * Describes a well with its work package, rig, type, location, depth bounds and capacity figures.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.DrillBase
{
    public partial class Well
    {
        public Guid? GUID { set; get; }
        public Guid WorkPackageGUID { get; set; }
        public string WorkPackageName { set; get; }

        public int? RigID { get; set; }
        public string RigName { get; set; }
        public int WellTypeID { get; set; }
        public string WellTypeName { get; set; }
        public string Name { get; set; }
        public string WellLocation { get; set; }
        /// <summary>
        /// MinDepth and MaxDepth are plain decimals that default to 0, and nothing here checks that
        /// MinDepth stays below MaxDepth.
        /// </summary>
        public decimal MinDepth { get; set; }
        public decimal MaxDepth { get; set; }
        public long? TargetedCapacity { get; set; }
        public long? RealizedCapacity { get; set; }
        public long? EstimatedDrillingDuration { get; set; }
    }
}
