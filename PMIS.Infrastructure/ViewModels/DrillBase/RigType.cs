/*
 * Pairs an integer ID with a display name for a rig type.
 */
namespace PMIS.Infrastructure.ViewModels.DrillBase
{
    public partial class RigType
    {
        public int ID { set; get; }
        public string Name { set; get; }
    }
}
