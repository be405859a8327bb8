/*
 * Holds a pre-start milestone with a group name string, a nullable integer status and a nullable
 * disabled flag.
 */
namespace PMIS.Infrastructure.ViewModels.BaseTable
{
    public class PreStartMilestone
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string PreStartMilestoneGroup { get; set; }
        public int? PreStartMilestoneStatus { get; set; }
        public bool? PreStartMilestoneDisabled { get; set; }
    }
}
