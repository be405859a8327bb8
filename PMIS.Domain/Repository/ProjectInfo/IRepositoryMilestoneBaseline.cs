/*
 * Handles milestone baselines: planning grid rows for a replan, saving a batch, and loading or
 * removing every baseline under one project and baseline number.
 */
using PMIS.Domain.Entities;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.ProjectInfo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PMIS.Domain.Repository.ProjectInfo
{
    public interface IRepositoryMilestoneBaseline
    {
        PMIS.Domain.Entities.ProjectInfo.MilestoneBaseline GetByGUID(Guid GUID);
        /// <summary>
        /// Returns a deferred query keyed only by the replan GUID, without a project GUID.
        /// </summary>
        IQueryable<MilestoneBaselineForGrid> GetAllMilestoneBaselineByProjectReplaneGUIDForPlannig(Guid ProjectReplaneGUID);

        /// <summary>
        /// Saves a whole list in one call and returns an int, not an ErrorMessage.
        /// </summary>
        int SaveData(List<PMIS.Infrastructure.ViewModels.ProjectInfo.MilestoneBaseline> MilestoneBaselines);
        List<PMIS.Domain.Entities.ProjectInfo.MilestoneBaseline> GetAllMilestoneBaselineByProjectGUID(Guid ProjectGUID, int WpBaselineNo);
        /// <summary>
        /// Keyed by the integer ProjectID rather than a GUID, so callers that hold a GUID must
        /// resolve the ID first.
        /// </summary>
        Boolean RemoveAllByMSBaselineNO(int ProjectID, int WpBaselineNo);
    }
}
