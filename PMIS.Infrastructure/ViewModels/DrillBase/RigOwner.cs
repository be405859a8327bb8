/*
 * Pairs an integer ID with a display name for a rig owner.
 */
namespace PMIS.Infrastructure.ViewModels.DrillBase
{
    public partial class RigOwner
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }
}
