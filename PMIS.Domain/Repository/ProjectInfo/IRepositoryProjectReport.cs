/*
 * Reads project reports: effective Shamsi dates, the report number that covers a date, and report
 * lists for a project by GUID or by integer ID.
 */
using PMIS.Domain.Entities;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.ProjectInfo;
using System;
using System.Collections.Generic;

namespace PMIS.Domain.Repository.ProjectInfo
{
    public interface IRepositoryProjectReport
    {
        /// <summary>
        /// ApplayCurrentDate defaults to false, so callers must ask for the current date to be
        /// applied.
        /// </summary>
        List<ProjectReportEffectiveShamsiDate> GetAllEffectiveDate(Boolean ApplayCurrentDate=false);
        /// <summary>
        /// The result is a nullable int, so callers must handle a date for which no report number
        /// is found.
        /// </summary>
        int? GetReportNOForProjectIDDate(int ProjectID, DateTime Date);
        /// <summary>
        /// Both list overloads share the IgnoreisGenerate and isConfirm flags, which both default
        /// to false, and differ only in the project key.
        /// </summary>
        List<PMIS.Domain.Entities.ProjectInfo.ProjectReport> GetListByProjectGUID(Guid ProjectGUID,Boolean IgnoreisGenerate = false, Boolean isConfirm=false);
        List<PMIS.Domain.Entities.ProjectInfo.ProjectReport> GetListByProjectID(int ProjectID, Boolean IgnoreisGenerate = false, Boolean isConfirm = false);
        PMIS.Domain.Entities.ProjectInfo.ProjectReport GetProjectReportByWeeklyReportGUID(Guid WRGUID);
    }
}
