/*
 * Loads and saves the weekly plan progress of one work package baseline under a replan.
 */
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Infrastructure.ViewModels.ProjectInfo;
using System;
using System.Collections.Generic;

namespace PMIS.Domain.Repository.ProjectInfo
{
    /// <summary>
    /// Another interface with this name exists in the WorkPackageWeeklyPlanProgress namespace, so
    /// the using directives decide which one a caller binds to.
    /// </summary>
    public interface IRepositoryWorkPackageWeeklyPlanProgress
    {
        List<PMIS.Infrastructure.ViewModels.ProjectInfo.WorkPackageWeeklyPlanProgress> GetAllWorkPackageWeeklyPlanProgressByWorkPackageBaselineID(Guid ProjectGUID, int WorkPackageBaselineID, Guid ProjectReplaneGUID);
        /// <summary>
        /// Saves a list in one call and returns an int.
        /// </summary>
        int SaveData(List<PMIS.Infrastructure.ViewModels.ProjectInfo.WorkPackageWeeklyPlanProgress> WorkPackageWeeklyPlanProgresss);
    }
}
