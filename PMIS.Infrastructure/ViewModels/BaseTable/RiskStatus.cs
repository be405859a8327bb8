/*
 * Holds a risk status; RiskStatusDisabled is nullable, so null is distinct from false.
 */
namespace PMIS.Infrastructure.ViewModels.BaseTable
{
    public class RiskStatus
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public bool? RiskStatusDisabled { get; set; }
    }
}
