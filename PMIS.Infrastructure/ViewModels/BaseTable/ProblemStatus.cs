/*
 * Holds a problem status; ProblemStatusDisabled is nullable, so null is distinct from false.
 */
namespace PMIS.Infrastructure.ViewModels.BaseTable
{
    public class ProblemStatus
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public bool? ProblemStatusDisabled { get; set; }
    }
}
