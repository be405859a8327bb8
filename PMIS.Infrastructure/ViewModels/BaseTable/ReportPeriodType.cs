/*
 * Holds a report period type with an integer DayCount and an isPersian flag that falls back to
 * false.
 */
namespace PMIS.Infrastructure.ViewModels.BaseTable
{
    public class ReportPeriodType
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public int DayCount { get; set; }
        public bool isPersian { get; set; }
    }
}
