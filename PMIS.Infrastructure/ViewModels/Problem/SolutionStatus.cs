/*
 * Pairs an integer ID with a name for a solution status.
 */
namespace PMIS.Infrastructure.ViewModels.Problem
{
    public partial class SolutionStatus
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }
}
