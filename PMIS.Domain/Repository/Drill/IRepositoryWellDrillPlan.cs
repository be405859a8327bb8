/*
 * Declares drill plan access: plans for one well within a replan, applying progress for that pair,
 * plan entities for planning, the project's wells, and saving a combined plan model.
 */
using PMIS.Domain.Entities.DrillBase;
using PMIS.Infrastructure.ViewModels.Drill;
using System;
using System.Collections.Generic;

namespace PMIS.Domain.Repository.Drill
{
    public interface IRepositoryWellDrillPlan
    {
        List<PMIS.Infrastructure.ViewModels.Drill.WellDrillPlan> GetAllWellDrillPlanByWellGUID(Guid WellGUID, Guid ProjectReplaneGUID);

        bool ApplyProgress(Guid WellGUID, Guid ProjectReplaneGUID);

        List<PMIS.Domain.Entities.Drill.WellDrillPlan> GetAllForPlanning(Guid ProjectGUID, int ProjectReplaneID);

        List<Well> GetAllProjectWell(Guid ProjectGUID);

        /// <summary>
        /// Takes the whole WellDrillPlanGeneral model in one call and returns an int.
        /// </summary>
        int SaveData(WellDrillPlanGeneral WellDrillPlanGeneral);
    }
}
