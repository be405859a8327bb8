/*
 * Holds a milestone type's int ID and name, with category and subcategory names but not their IDs.
 */
namespace PMIS.Infrastructure.ViewModels.BaseTable
{
    public class MilestoneTypeSimple
    {
        public int ID { get; set; }
        public string MilestoneCategoryName { get; set; }
        public string MilestoneSubCategoryName { get; set; }
        public string Name { get; set; }
    }
}
