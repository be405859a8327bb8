/*
 * Declares well lookups: one entity by GUID, IQueryable view-model listings per project, and combo
 * lists per project under several filters.
 */
using PMIS.Domain.Entities.DrillBase;
using PMIS.Infrastructure.ViewModels.DrillBase;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PMIS.Domain.Repository.Drill
{
    public interface IRepositoryWell
    {
        PMIS.Domain.Entities.DrillBase.Well GetByGUID(Guid Guid);

        IQueryable<PMIS.Infrastructure.ViewModels.DrillBase.Well> GetAll(Guid ProjectGUID);

        /// <summary>
        /// Also takes a replan GUID, so the planning listing is tied to one replan of the project.
        /// </summary>
        IQueryable<PMIS.Infrastructure.ViewModels.DrillBase.Well> GetAllForPlanning(Guid ProjectGUID, Guid ProjectReplaneGUID);

        List<WellForCombo> GetAllForCombo(Guid ProjectGUID);

        List<WellForCombo> GetAllWellExistPlanForCombo(Guid ProjectGUID);

        List<WellForCombo> GetAllStartedForCombo(Guid ProjectGUID);

        /// <summary>
        /// Needs both the project GUID and the replan GUID, unlike the other combo lists, which
        /// need only the project.
        /// </summary>
        List<WellForCombo> GetAllHaveMilestoneWellByProjectGUIDForCombo(Guid ProjectGUID, Guid ProjectReplanGUID);
    }
}
