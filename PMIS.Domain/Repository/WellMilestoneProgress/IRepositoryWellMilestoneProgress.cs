/*
 * Handles well milestone progress within a weekly report: filtered reads with download links,
 * filling data for the executor, saving with evidence uploads, and history per user type.
 */
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.Drill;
using PMIS.Infrastructure.ViewModels.WeeklyReport;
using System;
using System.Collections.Generic;

namespace PMIS.Domain.Repository.WellMilestoneProgress
{
    public interface IRepositoryWellMilestoneProgress
    {
        WellMilestoneProgressGeneral GetAllByProjectGUIDWeeklyReportGUID(FilterWellMilestoneProgress FilterWellMilestoneProgress, String DownloadURL, String PreviewDownloadURL);
        /// <summary>
        /// Unlike the project milestone version, this takes no PastPeriod flag.
        /// </summary>
        ErrorMessage FillDataForExecutor(Guid ProjectGUID, Guid WeeklyReportGUID);
        /// <summary>
        /// Needs an upload folder and an evidence path, so saving also involves where evidence
        /// files go.
        /// </summary>
        ErrorMessage SaveData(WellMilestoneProgressGeneral WellMilestoneProgressGeneral, string UploadFolder, string EvidencePath);
        /// <summary>
        /// Returns the same ViewProjectMilestonHistory rows as project milestones, keyed by the
        /// well milestone GUID and the user type.
        /// </summary>
        List<ViewProjectMilestonHistory> ShowHistory(Guid WellMilestionGUID, int _UserTypeID);
    }
}
