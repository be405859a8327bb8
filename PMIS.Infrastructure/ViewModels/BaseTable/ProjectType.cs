/*
 * Holds a project type; ProjectTypeDisabled is nullable, so null is distinct from false.
 */
namespace PMIS.Infrastructure.ViewModels.BaseTable
{
    public class ProjectType
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public bool? ProjectTypeDisabled { get; set; }
    }
}
