/*
 * Flattened milestone baseline view in which both finish values are strings and the GUID is
 * nullable, so it carries only display text and an optional key.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.ProjectInfo
{
    public class MilestoneBaselineSimple
    {
        #region Properties

        public Guid? GUID { get; set; }
        public string MilestoneCategoryName { get; set; }
        public string MilestoneSubCategoryName { get; set; }
        public string MilestoneTypeName { get; set; }

        public string ProjectMilestoneName { get; set; }

        /// <summary>
        /// BaselineFinish here is a string, unlike the nullable DateTime of the same name in
        /// MilestoneBaseline.
        /// </summary>
        public string BaselineFinish { get; set; }

        public string BaselineShamsiFinish { get; set; }

        #endregion Properties
    }
}
