/*
 * View models for a week's percentages by category. Each category holds a list of titled groups,
 * each with a percent and a count of wells.
 */
using System.Collections.Generic;

namespace PMIS.Infrastructure.ViewModels.Drill
{
    public partial class CategoryCurrentWeekPercent
    {
        public string CategoryTitle { get; set; }
        public List<WellPercent> Wells { get; set; }
    }

    public partial class WellPercent
    {
        public string Title { get; set; }
        public double Percent { get; set; }
        public int CountOfWell { get; set; }
    }
}
