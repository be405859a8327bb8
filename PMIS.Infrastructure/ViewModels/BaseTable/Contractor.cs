/*
 * Holds a contractor ID and name; ContractorDisabled is nullable, so it has three states.
 */
namespace PMIS.Infrastructure.ViewModels.BaseTable
{
    public class Contractor
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public bool? ContractorDisabled { get; set; }
    }
}
