/*
 * Reads project milestones through the EF Core context, either as the stored entity by GUID or as
 * a flat view model built by joining each milestone to its type, subcategory and category. Get
 * looks up the entity first to learn its project, then narrows that project's joined query to the
 * same GUID.
 */
using PMIS.Domain.Entities;
using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using PMIS.Domain.Entities.ProjectInfo;
using System.Data.SqlClient;

namespace PMIS.Domain.Repository.ProjectInfo
{
    internal class ProjectPercentData
    { 
        public int ProjectID { get; internal set; }
        public int ReportNo { get; internal set; }
        public decimal Percent { get; internal set; }
        public int UserTypeVersion { get; internal set; }
    }
    
    public class RepositoryProjectMilestone : IRepositoryProjectMilestone
    {
        protected readonly PMISDBContext Context;

        public RepositoryProjectMilestone(PMISDBContext context)
        {
            Context = context;
        }

        public ProjectMilestone GetByGUID(Guid GUID)
        {
            // Yields null when no milestone has this GUID; if several match, the first row is
            // returned.
            return Context.ProjectMilestones.Where(w => w.GUID == GUID).FirstOrDefault();
        }

        public PMIS.Infrastructure.ViewModels.ProjectInfo.ProjectMilestone Get(Guid GUID)
        {
            var _ProjectMilestone = GetByGUID(GUID);
            if (_ProjectMilestone == null)
                return null;
            // Because the joins are inner joins, a milestone whose type, subcategory or category
            // row is missing returns null here even though the entity exists.
            return GetProjectMilestoneInfoByProjectGUID(_ProjectMilestone.Project.GUID.Value).Where(w => w.GUID == GUID).FirstOrDefault();
        }

        /// <summary>
        /// Returns an unexecuted IQueryable, so callers' extra filters, like the one in Get, become
        /// part of the same database query.
        /// </summary>
        public IQueryable<PMIS.Infrastructure.ViewModels.ProjectInfo.ProjectMilestone> GetProjectMilestoneInfoByProjectGUID(Guid ProjectGUID)
        {
            return from ProjectMilestone in Context.ProjectMilestones
                   join MilestoneType in Context.MilestoneTypes on ProjectMilestone.MilestoneTypeID equals (int?)MilestoneType.ID
                   join MilestoneSubCategory in Context.MilestoneSubCategories on MilestoneType.MilestoneSubCategoryID equals MilestoneSubCategory.ID
                   join MilestoneCategory in Context.MilestoneCategories on MilestoneSubCategory.MilestoneCategoryID equals MilestoneCategory.ID
                   where ProjectMilestone.Project.GUID == ProjectGUID
                   orderby ProjectMilestone.MilestoneOrder
                   select new PMIS.Infrastructure.ViewModels.ProjectInfo.ProjectMilestone
                   {
                       GUID = ProjectMilestone.GUID,
                       ProjectGUID = ProjectGUID,
                       MilestoneCategoryID = MilestoneCategory.ID,
                       MilestoneCategoryName = MilestoneCategory.Name,
                       MilestoneSubCategoryID = MilestoneSubCategory.ID,
                       MilestoneSubCategoryName = MilestoneSubCategory.Name,
                       MilestoneTypeGUID = MilestoneType.GUID,
                       MilestoneTypeName = MilestoneType.Name,
                       MilestoneTitle = ProjectMilestone.MilestoneTitle,
                       MilestoneTitleP = ProjectMilestone.MilestoneTitleP,
                       MilestonePriority = ProjectMilestone.MilestonePriority,
                       MilestoneOrder = ProjectMilestone.MilestoneOrder,
                       ProjectMilestoneDisabled = ProjectMilestone.ProjectMilestoneDisabled
                   };
        }

    }
}
