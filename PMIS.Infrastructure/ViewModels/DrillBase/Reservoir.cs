/*
 * Pairs an integer ID with a display name for a reservoir.
 */
namespace PMIS.Infrastructure.ViewModels.DrillBase
{
    public partial class Reservoir
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }
}
