/*
 * Groups the comment text and download link left on one weekly report by each of three parties
 * (contractor, MC, executor), keyed by report and user GUIDs.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.WeeklyReport
{
    public class WR_Comment
    {
        public Guid WeeklyReportGUID { get; set; }
        public Guid UserGUID { get; set; }
        public string ContractorComment { get; set; }
        public string ContractorDownloadLink { get; set; }
        public string MCComment { get; set; }
        public string MCDownloadLink { get; set; }
        public string ExecutorComment { get; set; }
        public string ExecutorDownloadLink { get; set; }
    }
}
