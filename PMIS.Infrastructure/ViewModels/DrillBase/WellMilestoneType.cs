/*
 * Defines milestone types with order, group and category IDs, and a grid form that adds the group
 * and category names and a description.
 */
namespace PMIS.Infrastructure.ViewModels.DrillBase
{
    public partial class WellMilestoneType
    {
        public int ID { set; get; }
        public string Name { set; get; }
        /// <summary>
        /// A plain int defaulting to 0, so unset rows share the same order value.
        /// </summary>
        public int RowOrder { set; get; }
        public int WellMilestoneTypeGroupID { set; get; }
        public int WellMilestoneTypeCategoryID { set; get; }
    }


    public partial class WellMilestoneTypeForGrid
    {
        public int ID { set; get; }
        public string Name { set; get; }
        public int RowOrder { set; get; }
        public int WellMilestoneTypeGroupID { set; get; }
        public string WellMilestoneTypeGroupName { set; get; }
        public int WellMilestoneTypeCategoryID { set; get; }
        public string WellMilestoneTypeCategoryName { set; get; }
        public string Description { set; get; }
    }
}
