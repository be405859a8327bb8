/*
 * Maps drillbase.Well, a well inside one work package with one well type and, optionally, one rig
 * through RigID. Its holes, reservoirs, milestones, drill plans, drill progress entries and rig
 * assignments hang off it as child collections. The constructor starts all of them empty, so a new
 * well can be built up before a single save.
 */
using PMIS.Domain.Entities.Drill;
using PMIS.Domain.Entities.ProjectInfo;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.DrillBase
{
    [Table("Well", Schema= "drillbase")]
    public class Well
    {
        public Well()
        {
            WellHoles = new HashSet<WellHole>();
            WellReservoirs = new HashSet<WellReservoir>();
            WellMilestones = new HashSet<WellMilestone>();
            WellDrillPlans = new HashSet<WellDrillPlan>();
            WellDrillProgresses = new HashSet<WellDrillProgress>();
            WellRigs = new HashSet<WellRig>();
        }
        public int ID { get; set; }
        /// <summary>
        /// GUID is separate from the integer ID, and nothing in this class generates it, so callers
        /// must assign it.
        /// </summary>
        public Guid GUID { get; set; }
        public int WorkPackageID { get; set; }
        public int? RigID { get; set; }
        public int WellTypeID { get; set; }
        public string Name { get; set; }
        public string WellLocation { get; set; }
        /// <summary>
        /// Capacities and estimated duration are nullable longs, so unknown values stay null rather
        /// than 0.
        /// </summary>
        public long? TargetedCapacity { get; set; }
        public long? RealizedCapacity { get; set; }
        public long? EstimatedDrillingDuration { get; set; }
        public virtual WorkPackage WorkPackage { get; set; }
        public virtual Rig Rig { get; set; }
        public virtual WellType WellType { get; set; }
        public virtual ICollection<WellRig> WellRigs { get; set; }
        public virtual ICollection<WellHole> WellHoles { get; set; }
        public virtual ICollection<WellReservoir> WellReservoirs { get; set; }
        public virtual ICollection<WellMilestone> WellMilestones { get; set; }
        public virtual ICollection<WellDrillPlan> WellDrillPlans { get; set; }
        public virtual ICollection<WellDrillProgress> WellDrillProgresses { get; set; }
    }
}
