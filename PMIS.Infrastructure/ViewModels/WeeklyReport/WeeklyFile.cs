/*
 * Describes one file attached to a weekly report: path, name, description, optional section and
 * version; WeeklyReportID is required here, unlike the other weekly report rows where it is
 * nullable.
 */
namespace PMIS.Infrastructure.ViewModels.WeeklyReport
{
    public class WeeklyFile
    {
        public int ID { get; set; }
        public int WeeklyReportID { get; set; }
        public int? SectionID { get; set; }
        public string FilePath { get; set; }
        public string FileName { get; set; }
        public string FileDescription { get; set; }
        public int? FileVersion { get; set; }
    }
}
