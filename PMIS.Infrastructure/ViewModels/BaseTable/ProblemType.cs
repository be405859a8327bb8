/*
 * Holds a problem type; ProblemTypeDisabled is nullable and can be null as well as true or false.
 */
namespace PMIS.Infrastructure.ViewModels.BaseTable
{
    public class ProblemType
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public bool? ProblemTypeDisabled { get; set; }
    }
}
