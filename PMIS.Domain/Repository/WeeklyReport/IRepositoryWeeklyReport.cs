/*
 * Central weekly report contract: lookups by GUID, week number or last report; lists, combos and
 * grid queries per project; portfolio summaries and SPI; generating a new report; time to end;
 * component status; and removing report files.
 */
using PMIS.Domain.Entities;
using PMIS.Domain.Entities.WeeklyReport;
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.WeeklyReport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PMIS.Domain.Repository.WeeklyReport
{
    public interface IRepositoryWeeklyReport
    {
        PMIS.Domain.Entities.WeeklyReport.WeeklyReport GetByGUID(Guid GUID);
        /// <summary>
        /// WeekNO is an integer week number within the given project.
        /// </summary>
        PMIS.Domain.Entities.WeeklyReport.WeeklyReport GetByProjectGUIDWeekNO(Guid ProjectGUID, int WeekNO);
        /// <summary>
        /// Returns the project's last report as an entity.
        /// </summary>
        PMIS.Domain.Entities.WeeklyReport.WeeklyReport GetLastReport(Guid ProjectGUID);
        List<PMIS.Infrastructure.ViewModels.WeeklyReport.WeeklyReport> GetAllByProjectGUID(Guid ProjectGUID);
        List<PMIS.Infrastructure.ViewModels.WeeklyReport.WeeklyReportForCombo> GetAllByProjectGUIDForCombo(Guid ProjectGUID);
        /// <summary>
        /// Keyed by user, portfolio and a Shamsi date string rather than by project, so results
        /// span the projects under that portfolio.
        /// </summary>
        List<WeeklyReportSummery> GetAllWeeklyReportSummery(Guid UserGUID, int ProjectPortfolioID, string EffectiveShamsiDate);
        /// <summary>
        /// Takes the same user, portfolio and date keys as the summary above and returns one
        /// decimal.
        /// </summary>
        decimal GetSPIValue(int ProjectPortfolioID, Guid UserGUID, string EffectiveShamsiDate);
        /// <summary>
        /// Returns an ErrorMessage, so callers must inspect it to learn whether the report for
        /// WeekNo was created.
        /// </summary>
        ErrorMessage GenerateNewReport(Guid ProjectGUID, Guid UserGUID, int WeekNo);
        /// <summary>
        /// Needs the user GUID as well as the report, so the answer is tied to a user.
        /// </summary>
        TimeToEnd GetTimeToEnd(Guid WeeklyReportGUID, Guid UserGUID);
        List<ComponentComplete> GetComponentCompletedStatusByWeeklyReportGUID(Guid GUID);
        /// <summary>
        /// Keyed by integer report ID and version, so the files of one version can be removed on
        /// their own.
        /// </summary>
        Boolean RemoveAllWeeklyReportFile(int WeeklyReportID, int Version);
        IQueryable<PMIS.Infrastructure.ViewModels.WeeklyReport.WeeklyReportForGrid> GetAllByProjectGUIDForGrid(Guid ProjectGUID);
        /// <summary>
        /// Deferred grid query over the project's weeks, kept apart from the query of existing
        /// reports above.
        /// </summary>
        IQueryable<PMIS.Infrastructure.ViewModels.WeeklyReport.WeeklyReportForGrid> GetAllNotExistByProjectGUIDForGrid(Guid ProjectGUID);
    }
}
