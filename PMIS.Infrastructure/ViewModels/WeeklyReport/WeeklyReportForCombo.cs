/*
 * Item for a report picker: report and replan GUIDs, an integer Name, and date text.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.WeeklyReport
{
    public class WeeklyReportForCombo
    {
        public Guid GUID { get; set; }
        public Guid ProjectReplanGUID { get; set; }
        public int Name { get; set; }
        public string WeeklyReportDate { get; set; }
    }
}
