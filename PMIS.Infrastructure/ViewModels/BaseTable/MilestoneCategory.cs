/*
 * Holds a milestone category; MilestoneDisabled is a plain bool and falls back to false.
 */
namespace PMIS.Infrastructure.ViewModels.BaseTable
{
    public class MilestoneCategory
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public bool MilestoneDisabled { get; set; }
    }
}
