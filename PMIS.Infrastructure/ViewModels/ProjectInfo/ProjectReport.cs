/*
 * Holds two small report shapes. VirtualProjectReport pairs a week number with a date given both
 * as a string and as a DateTime, and ProjectReportEffectiveShamsiDate wraps a single date string.
 */
using  System;

namespace PMIS.Infrastructure.ViewModels.ProjectInfo
{
    public class VirtualProjectReport 
    {
        public int WeekNo { get; set; }
        public string ShamsiDate { get; set; }
        public DateTime sDate { get; set; }
        
    }
    public class ProjectReportEffectiveShamsiDate
    {
        public string EffectiveShamsiDate { get; set; }
    }
}
