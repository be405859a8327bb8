/*
 * Holds a risk type; RiskTypeDisabled is nullable and can be null as well as true or false.
 */
namespace PMIS.Infrastructure.ViewModels.BaseTable
{
    public class RiskType
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public bool? RiskTypeDisabled { get; set; }
    }
}
