/*
 * Handles well milestone plans: view models per replan for planning, entities for a project and
 * replan ID, and saving a whole set.
 */
using PMIS.Domain.Entities.Drill;
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.Drill;
using System;
using System.Collections.Generic;

namespace PMIS.Domain.Repository.ProjectInfo
{
    public interface IRepositoryWellMilestonePlan
    {
        List<PMIS.Infrastructure.ViewModels.Drill.WellMilestonePlan> GetAllWellMilestonePlanByProjectReplaneGUIDForPlannig(Guid ProjectReplaneGUID);
        /// <summary>
        /// Mixes a project GUID with an integer replan ID, unlike the GUID-only planning read above
        /// it.
        /// </summary>
        List<PMIS.Domain.Entities.Drill.WellMilestonePlan> GetAllForPlanning(Guid ProjectGUID, int ProjectReplaneID);
        /// <summary>
        /// Saves the whole WellMilestonePlanGeneral set and returns an int rather than an
        /// ErrorMessage.
        /// </summary>
        int SaveData(WellMilestonePlanGeneral WellMilestonePlanGeneral);
    }
}
