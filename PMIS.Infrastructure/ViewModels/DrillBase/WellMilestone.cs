/*
 * Lists a well's milestones with their type, order, and selection and usage flags, and groups them
 * under an optional well GUID.
 */
using System;
using System.Collections.Generic;

namespace PMIS.Infrastructure.ViewModels.DrillBase
{
    public partial class WellMilestone
    {
        public int ID { set; get; }
        public Guid? GUID { set; get; }
        public Guid WellGUID { get; set; }
        public string WellName { get; set; }
        public int WellMilestoneTypeID { set; get; }
        public string WellMilestoneTypeName { set; get; }
        public int RowOrder { set; get; }
        public bool isSelected { set; get; }
        public bool UsedInPlan { set; get; }
        public bool UsedInProgress { set; get; }
    }


    public partial class GeneralWellMilestone
    {
        /// <summary>
        /// Nullable, so the group can carry no well.
        /// </summary>
        public Guid? WellGUID { set; get; }
        /// <summary>
        /// Null until assigned.
        /// </summary>
        public List<WellMilestone> WellMilestones { set; get; }
    }
}
