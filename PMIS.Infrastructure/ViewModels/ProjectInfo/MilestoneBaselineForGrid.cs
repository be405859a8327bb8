/*
 * Grid row for a milestone baseline. To the baseline number and finish dates held in
 * MilestoneBaseline it adds the row's ID and GUID and the category, subcategory, type and
 * milestone display names.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.ProjectInfo
{
    public class MilestoneBaselineForGrid
    {
        #region Properties

        public int ID { get; set; }
        public Guid GUID { get; set; }
        public string MilestoneCategoryName { get; set; }
        public string MilestoneSubCategoryName { get; set; }
        public string MilestoneTypeName { get; set; }

        public Guid ProjectMilestoneGUID { get; set; }

        public string ProjectMilestoneName { get; set; }

        public int? BaselineNo { get; set; }

        /// <summary>
        /// BaselineFinish is a nullable DateTime while BaselineShamsiFinish is a separate string;
        /// nothing here converts between them.
        /// </summary>
        public DateTime? BaselineFinish { get; set; }

        public string BaselineShamsiFinish { get; set; }

        #endregion Properties
    }
}
