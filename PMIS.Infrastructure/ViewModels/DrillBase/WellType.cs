/*
 * Pairs an integer ID with a display name for a well type.
 */
namespace PMIS.Infrastructure.ViewModels.DrillBase
{
    public partial class WellType
    {
        public int ID { set; get; }
        public string Name { set; get; }
    }
}
