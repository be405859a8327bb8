/*
 * Exposes milestone types from the shared PMISDBContext in two shapes. GetAll projects each type
 * together with the IDs and names of its subcategory and that subcategory's category, as a
 * composable query. GetByGUID returns the stored entity for a single GUID.
 */
using Microsoft.AspNetCore.Http;
using PMIS.Domain.Entities.BaseTable;
using PMIS.Domain.Entities.Menu;
using PMIS.Infrastructure;
using DomainEntities = PMIS.Domain.Entities.Athuntication;
using ProjectEntities = PMIS.Domain.Entities.ProjectInfo;
using System;
using System.Linq;
using System.Net.Http.Headers;
using PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.UserActivity;
using PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.UserActivityType;
using PMIS.Infrastructure.ViewModels.Menu;
using PMIS.Infrastructure.ViewModels;
using Microsoft.EntityFrameworkCore;
using PMIS.Infrastructure.ViewModels.Athuntication.User;

namespace PMIS.Domain.Repository.BaseTable
{
    public class RepositoryMilestoneType : IRepositoryMilestoneType
    {
        protected readonly PMISDBContext Context;
        public RepositoryMilestoneType(PMISDBContext context)
        {
            Context = context;
        }

        #region SELECT DATA
        public IQueryable<Infrastructure.ViewModels.BaseTable.MilestoneType> GetAll()
        {

            // Inner joins on both levels, so a milestone type whose subcategory, or whose
            // subcategory's category, has no matching row is omitted. Nothing runs until the
            // caller enumerates the query, so added filters are applied in the database.
            return from MilestoneType in Context.MilestoneTypes
                   join MilestoneSubCategory in Context.MilestoneSubCategories on MilestoneType.MilestoneSubCategoryID equals MilestoneSubCategory.ID
                   join MilestoneCategory in Context.MilestoneCategories on MilestoneSubCategory.MilestoneCategoryID equals MilestoneCategory.ID
                   select new Infrastructure.ViewModels.BaseTable.MilestoneType
                   {
                       ID = MilestoneType.ID,
                       GUID = MilestoneType.GUID,
                       MilestoneCategoryID = MilestoneCategory.ID,
                       MilestoneCategoryName = MilestoneCategory.Name,
                       MilestoneSubCategoryID = MilestoneSubCategory.ID,
                       MilestoneSubCategoryName = MilestoneSubCategory.Name,
                       MilestoneEvidenceNote = MilestoneType.MilestoneEvidenceNote,
                       MilestoneTypeDisabled = MilestoneType.MilestoneTypeDisabled,
                       MilestoneTypeEnglishName = MilestoneType.MilestoneTypeEnglishName,
                       Name = MilestoneType.Name,
                   };
        }
        #endregion

        #region GET DATA BY ID OR GUID
        public MilestoneType GetByGUID(Guid GUID)
        {
            // Returns the entity rather than the view model, so the category and subcategory names
            // are not filled in; null when no row has this GUID.
            return Context.MilestoneTypes.Where(w => w.GUID == GUID).FirstOrDefault();
        }

        #endregion             

    }
}
