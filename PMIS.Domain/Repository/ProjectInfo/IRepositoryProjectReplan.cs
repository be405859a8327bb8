/*
 * Manages project replans: entity lookup, grid and combo listings, save, extending the current
 * plan, and delete.
 */
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.ProjectInfo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PMIS.Domain.Repository.ProjectInfo
{
    public interface IRepositoryProjectReplan
    {
        PMIS.Domain.Entities.ProjectInfo.ProjectReplan GetByGUID(Guid Guid);
        IQueryable<ProjectReplanForGrid> GetAllProjectReplanByProjectGUIDForGrid(Guid ProjectGUID);
        List<ProjectReplanForCombo> GetAllProjectReplanByProjectGUIDForCombo(Guid ProjectGUID);
        /// <summary>
        /// Returns a Guid, so a caller can get the key of the replan it saved.
        /// </summary>
        Guid SaveData(PMIS.Infrastructure.ViewModels.ProjectInfo.ProjectReplan ProjectReplan);
        /// <summary>
        /// The end date comes in as a string rather than a DateTime, so callers must format it, and
        /// the result is also a string.
        /// </summary>
        String ProjectExtendtCurrentPlan(Guid ProjectReplaneGUID,Guid UserGUID,String eDate);
        /// <summary>
        /// Returns a success flag only.
        /// </summary>
        Boolean DeleteByGUID(Guid GUID);
    }
}
