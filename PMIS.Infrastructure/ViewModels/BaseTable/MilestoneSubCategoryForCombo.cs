/*
 * Reduces a milestone subcategory to ID and Name, dropping the parent and disabled fields.
 */
namespace PMIS.Infrastructure.ViewModels.BaseTable
{
    public class MilestoneSubCategoryForCombo
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }
}
