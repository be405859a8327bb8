/*
 * Pairs an integer ID with a display name for a well activity type.
 */
namespace PMIS.Infrastructure.ViewModels.DrillBase
{
    public partial class WellActivityType
    {
        public int ID { set; get; }
        public string Name { get; set; }
    }
}
