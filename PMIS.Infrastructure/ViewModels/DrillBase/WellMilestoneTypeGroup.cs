/*
 * Pairs an integer ID with a name for a milestone type group.
 */
namespace PMIS.Infrastructure.ViewModels.DrillBase
{
    public partial class WellMilestoneTypeGroup
    {
        public int ID { set; get; }
        public string Name { set; get; }
    }
}
