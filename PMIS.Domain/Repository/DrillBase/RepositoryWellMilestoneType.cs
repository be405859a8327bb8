/*
 * Exposes milestone types as grid rows, projecting each type's ID, name, row order and description
 * together with its category ID and name.
 */
using System.Data;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;

using WellMilestoneType = PMIS.Domain.Entities.DrillBase.WellMilestoneType;

using ProjectInfo = PMIS.Domain.Entities.ProjectInfo;
using PMIS.Infrastructure.ViewModels.DrillBase;

namespace PMIS.Domain.Repository.DrillBase
{
    public class RepositoryWellMilestoneType : IRepositoryWellMilestoneType
    {

        protected readonly PMISDBContext Context;

        public RepositoryWellMilestoneType(PMISDBContext context)
        {

            Context = context;
        }

        public IQueryable<WellMilestoneTypeForGrid> GetAllForGrid()
        {
            
            // Returns an unexecuted query, so callers can filter, sort or page it in the database.
            // The category name is read through the WellDrillingStatusCategory navigation, and the
            // category ID comes from WellDrillingStatusCategoryID.
            return Context.WellMilestoneTypes.Select(wellMilestoneType =>
                new WellMilestoneTypeForGrid
                {
                    ID = wellMilestoneType.ID,
                    Name = wellMilestoneType.Name,
                    RowOrder = wellMilestoneType.RowOrder,
                    WellMilestoneTypeCategoryID = wellMilestoneType.WellDrillingStatusCategoryID,
                    WellMilestoneTypeCategoryName = wellMilestoneType.WellDrillingStatusCategory.Name,
                    Description = wellMilestoneType.Description,
                }).AsQueryable();
        }        
    }
}
