/*
 * Holds planned finish dates for well milestones, each with its well and ordering, plus a list
 * wrapper keyed by a replan GUID.
 */
using System;
using System.Collections.Generic;

namespace PMIS.Infrastructure.ViewModels.Drill
{
    public  class WellMilestonePlan
    {
        public int ID { get; set; }
        public Guid WellMilestoneGUID { get; set; }
        public string WellMilestoneTypeName { get; set; }
        /// <summary>
        /// Null when no finish is set; ShamsiFinish is a separate string and is not derived from it
        /// here.
        /// </summary>
        public DateTime? Finish { get; set; }
        public string ShamsiFinish { get; set; }
        public Guid WellGUID { get; set; }
        public int WellMilestoneRowOrder { get; set; }
        public string WellName { get; set; }
        public int RowOrder { get; set; }
    }

    public partial class WellMilestonePlanGeneral
    {
        public Guid ProjectReplanGUID { get; set; }
        public List<WellMilestonePlan> WellMilestonePlans { get; set; }
    }
}
