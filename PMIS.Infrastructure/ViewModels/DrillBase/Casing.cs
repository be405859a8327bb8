/*
 * Pairs an integer ID with a casing diameter kept as a string.
 */
namespace PMIS.Infrastructure.ViewModels.DrillBase
{
    public partial class Casing
    {
        public int ID { get; set; }
        public  string CasingDiameter { get; set; }
    }
}
