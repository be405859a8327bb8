/*
 * Pairs an integer ID with a display name for a hole type.
 */
namespace PMIS.Infrastructure.ViewModels.DrillBase
{
    public partial class HoleType
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }
}
