/*
 * Pairs an integer ID with a hole diameter kept as a string.
 */
namespace PMIS.Infrastructure.ViewModels.DrillBase
{
    public partial class Hole
    {
        public int ID { get; set; }
        public string HoleDiameter { get; set; }
    }
}
