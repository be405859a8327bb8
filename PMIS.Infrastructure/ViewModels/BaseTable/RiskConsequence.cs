/*
 * Holds a risk consequence with a nullable decimal value, a name, a description and a nullable
 * disabled flag; RiskProbablity uses an int value instead.
 */
namespace PMIS.Infrastructure.ViewModels.BaseTable
{
    public class RiskConsequence
    {
        public int ID { get; set; }
        public decimal? RiskConsequenceValue { get; set; }
        public string Name { get; set; }
        public string RiskConsequenceDesc { get; set; }
        public bool? RiskConsequenceDisabled { get; set; }
    }
}
