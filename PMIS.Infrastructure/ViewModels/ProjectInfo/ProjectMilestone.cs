/*
 * One milestone of a project, with its category, subcategory and type keys and names, its titles,
 * and priority and disabled flags.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.ProjectInfo
{
    public class ProjectMilestone
    {
        #region Properties
        public Guid? GUID { get; set; }
        public Guid ProjectGUID { get; set; }
        public int MilestoneCategoryID { get; set; }
        public string MilestoneCategoryName { get; set; }

        public int MilestoneSubCategoryID { get; set; }
        public string MilestoneSubCategoryName { get; set; }

        public Guid MilestoneTypeGUID { get; set; }
        public string MilestoneTypeName { get; set; }

        public string MilestoneTitle { get; set; }

        public string MilestoneTitleP { get; set; }

        /// <summary>
        /// MilestonePriority and ProjectMilestoneDisabled are nullable bools, so each can be true,
        /// false or unset.
        /// </summary>
        public bool? MilestonePriority { get; set; }

        /// <summary>
        /// MilestoneOrder is a string, so ordering by it is textual: "10" sorts before "9".
        /// </summary>
        public string MilestoneOrder { get; set; }

        public bool? ProjectMilestoneDisabled { get; set; }

        #endregion Properties
    }

}
