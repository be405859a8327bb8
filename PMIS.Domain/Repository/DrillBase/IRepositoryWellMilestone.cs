/*
 * Reads well milestones as a view-model list for one well or as one entity by GUID, and applies a
 * replan's milestone plan.
 */
using PMIS.Domain.Entities.DrillBase;
using PMIS.Infrastructure.ViewModels.DrillBase;
using System;
using System.Collections.Generic;

namespace PMIS.Domain.Repository.DrillBase
{
    public interface IRepositoryWellMilestone
    {
        List<PMIS.Infrastructure.ViewModels.DrillBase.WellMilestone> GetByWellGUID(Guid WellGUID);
        PMIS.Domain.Entities.DrillBase.WellMilestone GetByGUID(Guid GUID);
        /// <summary>
        /// Keyed by a replan GUID rather than a well, and returns only a success flag, so callers
        /// get no detail on failure.
        /// </summary>
        bool ApplyPlan(Guid ProjectReplaneGUID);
    }
}
