/*
 * Reduces a milestone category to just ID and Name, without the disabled flag.
 */
namespace PMIS.Infrastructure.ViewModels.BaseTable
{
    public class MilestoneCategoryForCombo
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }
}
