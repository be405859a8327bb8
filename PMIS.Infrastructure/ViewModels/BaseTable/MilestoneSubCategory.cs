/*
 * Holds a subcategory with its parent category's ID and name, plus a non-nullable disabled flag
 * that falls back to false.
 */
namespace PMIS.Infrastructure.ViewModels.BaseTable
{
    public class MilestoneSubCategory
    {
        public int ID { get; set; }
        public int MilestoneCategoryID { get; set; }
        public string MilestoneCategoryName { get; set; }
        public string Name { get; set; }
        public bool MilestoneSubCategoryDisabled { get; set; }
    }
}
