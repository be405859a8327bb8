/*
 * Holds a section; SectionDisabled is a plain bool, so it falls back to false.
 */
namespace PMIS.Infrastructure.ViewModels.BaseTable
{
    public class Section
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public bool SectionDisabled { get; set; }
    }
}
