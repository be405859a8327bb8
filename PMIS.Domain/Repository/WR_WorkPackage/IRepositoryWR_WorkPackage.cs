/*
 * Handles work packages within a weekly report: reads for one user, reads across all versions,
 * current-week percentages, Excel export rows, executor values, filling data for the executor, and
 * save.
 */
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.WeeklyReport;
using System;
using System.Collections.Generic;

namespace PMIS.Domain.Repository.WR_WorkPackage
{
    public interface IRepositoryWR_WorkPackage
    {
        /// <summary>
        /// IsWBS and ViewForUserType are both required, so each read is tied to one kind of
        /// breakdown and one view.
        /// </summary>
        WR_WorkPackageGeneral GetAllByProjectGUIDWeeklyReportGUID(Guid ProjectGUID, Guid WeeklyReportGUID, Guid UserGUID, Boolean IsWBS, int ViewForUserType);
        WR_WorkPackageGeneralAllVersion GetAllByProjectGUIDWeeklyReportGUIDAllVersion(Guid ProjectGUID, Guid WeeklyReportGUID, Guid UserGUID, Boolean IsWBS);
        /// <summary>
        /// VersionValue selects which version the percentages are computed for.
        /// </summary>
        CurrentWeekPercent GetCurrentWeekPercents(Guid ProjectGUID, Guid WeeklyReportGUID, Guid UserGUID, Boolean isWBS, int VersionValue);
        /// <summary>
        /// Keyed by the weekly report GUID only, with no user or project.
        /// </summary>
        List<WR_WorkPackageExcelExport> GetAllByWeeklyReportGUIDForExcelExport(Guid WeeklyReportGUID);
        /// <summary>
        /// Covers a whole project with no weekly report key, split by isWBS.
        /// </summary>
        List<WR_WorkPackageExecutorValue> GetAllWeeklyReportExecutorValue(Guid ProjectGUID, Boolean isWBS);
        /// <summary>
        /// PastPeriod defaults to false. Unlike the reads, this call needs no user GUID.
        /// </summary>
        ErrorMessage FillDataForExecutor(Guid ProjectGUID, Guid WeeklyReportGUID, Boolean isWBS, Boolean PastPeriod = false);
        ErrorMessage SaveData(WR_WorkPackageGeneral WR_WorkPackageGeneral);
    }
}
