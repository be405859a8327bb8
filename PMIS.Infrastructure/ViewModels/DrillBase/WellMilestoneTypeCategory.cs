/*
 * Category row with a name and order, which also carries a group ID and a
 * WellMilestoneTypeCategoryID of its own.
 */
namespace PMIS.Infrastructure.ViewModels.DrillBase
{
    public partial class WellMilestoneTypeCategory
    {
        public int ID { set; get; }
        public string Name { set; get; }
        public int RowOrder { set; get; }
        public int WellMilestoneTypeGroupID { set; get; }
        public int WellMilestoneTypeCategoryID { set; get; }
    }
}
