/*
 * Holds an area ID and name; AreaDisabled is nullable, so null is distinct from false.
 */
namespace PMIS.Infrastructure.ViewModels.BaseTable
{
    public class Area
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public bool? AreaDisabled { get; set; }
    }
}
