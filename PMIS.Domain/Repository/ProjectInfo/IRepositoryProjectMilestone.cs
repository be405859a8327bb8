/*
 * Gives a project milestone as a stored entity by GUID or as a view model through Get, and lists a
 * project's milestones as a deferred query.
 */
using PMIS.Infrastructure.ViewModels;
using System;
using System.Linq;

namespace PMIS.Domain.Repository.ProjectInfo
{
    public interface IRepositoryProjectMilestone
    {
        PMIS.Domain.Entities.ProjectInfo.ProjectMilestone GetByGUID(Guid Guid);
        /// <summary>
        /// Takes the same GUID as GetByGUID but returns the view-model type instead of the entity.
        /// </summary>
        PMIS.Infrastructure.ViewModels.ProjectInfo.ProjectMilestone Get(Guid Guid);
        IQueryable<PMIS.Infrastructure.ViewModels.ProjectInfo.ProjectMilestone> GetProjectMilestoneInfoByProjectGUID(Guid ProjectGUID);
    }
}
