/*
 * Reads a project's user type schedules as view models, as entities for deletion, or as the
 * default pattern, and gives the project's active report as an int.
 */
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.BaseTable;
using PMIS.Infrastructure.ViewModels.ProjectInfo;
using System;
using System.Collections.Generic;

namespace PMIS.Domain.Repository.ProjectInfo
{
    public interface IRepositoryProjectUserTypeSchedule
    {
        List<ProjectUserTypeSchedule> GetProjectUserTypeScheduleByProjectGUID(Guid ProjectGUID);
        /// <summary>
        /// Returns entities rather than view models, so the results can be removed through the data
        /// layer.
        /// </summary>
        List<PMIS.Domain.Entities.ProjectInfo.ProjectUserTypeSchedule> GetProjectUserTypeScheduleByProjectGUIDForDelete(Guid ProjectGUID);
        /// <summary>
        /// Takes a project GUID yet returns the default pattern, so the defaults are found through
        /// that project.
        /// </summary>
        List<ProjectUserTypeSchedule> GetDefualtUserTypeSchedulePatternListByProjectGUID(Guid ProjectGUID);
        int GetUserTypeActiveReport(Guid ProjectGUID);
    }
}
