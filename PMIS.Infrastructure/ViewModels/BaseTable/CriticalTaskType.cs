/*
 * Holds a critical task type; TaskDisabled is nullable and can be null as well as true or false.
 */
namespace PMIS.Infrastructure.ViewModels.BaseTable
{
    public class CriticalTaskType
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public bool? TaskDisabled { get; set; }
    }
}
