/*
 * Holds an ID and name; ExecutorNOCDisabled is a nullable bool with three possible states.
 */
namespace PMIS.Infrastructure.ViewModels.BaseTable
{
    public class ExecutorNOC
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public bool? ExecutorNOCDisabled { get; set; }
    }
}
