/*
 * Holds a risk probability level whose nullable value is an int, unlike the decimal value in
 * RiskConsequence.
 */
namespace PMIS.Infrastructure.ViewModels.BaseTable
{
    public class RiskProbablity
    {
        public int ID { get; set; }
        public int? RiskProbablityValue { get; set; }
        public string Name { get; set; }
        public string RiskProbablityDesc { get; set; }
        public bool? RiskProbablityDisabled { get; set; }
    }
}
