/*
 * Handles project milestones within a weekly report: filtered reads with download links, filling
 * data for the executor, saving with evidence uploads, and history per user type.
 */
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.WeeklyReport;
using System;
using System.Collections.Generic;

namespace PMIS.Domain.Repository.WR_ProjectMilestone
{
    public interface IRepositoryWR_ProjectMilestone
    {
        /// <summary>
        /// The download and preview URLs are passed in, so the returned data depends on the links
        /// the caller supplies.
        /// </summary>
        WR_ProjectMilestoneGeneral GetAllByProjectGUIDWeeklyReportGUID(FilterWR_ProjectMilestone FilterWR_ProjectMilestone, String DownloadURL, String PreviewDownloadURL);
        /// <summary>
        /// PastPeriod defaults to false, so callers must opt in for a past period.
        /// </summary>
        ErrorMessage FillDataForExecutor(Guid ProjectGUID, Guid WeeklyReportGUID, Boolean PastPeriod = false);
        /// <summary>
        /// Needs an upload folder and an evidence path along with the data, so saving also involves
        /// where evidence files go.
        /// </summary>
        ErrorMessage SaveData(WR_ProjectMilestoneGeneral WR_ProjectMilestoneGeneral, string UploadFolder, string EvidencePath);
        /// <summary>
        /// History is read for one milestone row and depends on the user type ID passed in.
        /// </summary>
        List<ViewProjectMilestonHistory> ShowHistory(Guid WR_ProjectMilestionGUID, int _UserTypeID);
    }
}
