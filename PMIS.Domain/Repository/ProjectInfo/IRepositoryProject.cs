/*
 * Central project contract: entity lookups, user-scoped project lists, percentages and info views,
 * report generation, and checks on whether a reporting week is closed. Most members take a GUID,
 * while user scoping also needs a software ID and a portfolio ID.
 */
using PMIS.Domain.Entities;
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.General;
using PMIS.Infrastructure.ViewModels.ProjectInfo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PMIS.Domain.Repository.ProjectInfo
{
    public interface IRepositoryProject
    {
        PMIS.Domain.Entities.ProjectInfo.Project GetByGUID(Guid Guid);
        /// <summary>
        /// All three keys are required, so a user's project list is always narrowed to one software
        /// ID and one portfolio ID.
        /// </summary>
        List<PMIS.Domain.Entities.ProjectInfo.Project> GetByUserGUID(Guid UserGuid, int SoftwareID, int ProjectPortfolioID);
        /// <summary>
        /// isWBS picks which kind of work package breakdown the percentages are computed over.
        /// </summary>
        ProjectPercent GetProjectPercent(Guid Guid, bool isWBS);
        PMIS.Infrastructure.ViewModels.ProjectInfo.ProjectInfo GetProjectInfoByProjectGUID(Guid ProjectGUID);
        IQueryable<ProjectForGrid> GetAllProjectByUserGUIDForGrid(System.Guid Guid);
        /// <summary>
        /// Returns the report as a string. _EndDate defaults to null, so callers can leave out an
        /// end date.
        /// </summary>
        string GenerateProjectReport(Guid ProjectGUID, Boolean isActive, DateTime? _EndDate=null);
        List<VirtualProjectReport> GenerateVirtualProjectReport(Guid ProjectGUID, Guid ProjectReplaneGUID);
        /// <summary>
        /// Keyed by ReportPeriodTypeID, so the default schedule pattern set for a project follows
        /// its report period type.
        /// </summary>
        Boolean SetDefaultUserTypeSchedulePattern(Guid ProjectGUID, int ReportPeriodTypeID);
        /// <summary>
        /// ignoreAdmin defaults to false, so by default the user passed in may be handled
        /// differently if they are an admin.
        /// </summary>
        Boolean CheckWeekIsClosed(Guid ProjectGUID, int ProjectReportID, Guid UserGUID, Boolean ignoreAdmin = false);
        /// <summary>
        /// Takes the same arguments as CheckWeekIsClosed, but the answer also covers whether the
        /// user may still work in that week.
        /// </summary>
        Boolean CheckWeekIsClosedAndAllowUserWork(Guid ProjectGUID, int ProjectReportID, Guid UserGUID, Boolean ignoreAdmin = false);
    }
}
