/*
 * Pairs a component's text with a completion flag and a version number.
 */
namespace PMIS.Infrastructure.ViewModels.WeeklyReport
{
    public class ComponentComplete
    {
        public string ComponentText { get; set; }
        public bool Completed { get; set; }
        public int Version { get; set; }
    }
}
