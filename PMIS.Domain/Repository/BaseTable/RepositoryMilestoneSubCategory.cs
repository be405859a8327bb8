/*
 * Supplies milestone subcategories as a query, each joined to its parent category so that the
 * category's name travels with the row. The repository keeps the injected context and returns a
 * deferred query that callers can filter further before it runs.
 */
using PMIS.Infrastructure;
using PMIS.Infrastructure.ViewModels.BaseTable;
using System.Linq;

namespace PMIS.Domain.Repository.BaseTable
{
    public class RepositoryMilestoneSubCategory : IRepositoryMilestoneSubCategory
    {
        protected readonly PMISDBContext Context;
        public RepositoryMilestoneSubCategory(PMISDBContext context)
        {
            Context = context;
        }
        public IQueryable<MilestoneSubCategory> GetAll()
        {

            // This is an inner join, so a subcategory whose MilestoneCategoryID matches no
            // category is left out of the result. MilestoneCategoryName is filled only through
            // this projection.
            var _MilestoneSubCategory = Context.MilestoneSubCategories.Join(Context.MilestoneCategories, MilestoneSubCategory => MilestoneSubCategory.MilestoneCategoryID, MilestoneCategory => MilestoneCategory.ID,
                        (MilestoneSubCategory, MilestoneCategory) => new MilestoneSubCategory {ID = MilestoneSubCategory.ID , MilestoneCategoryID= MilestoneSubCategory.MilestoneCategoryID
                        , MilestoneSubCategoryDisabled= MilestoneSubCategory.MilestoneSubCategoryDisabled, MilestoneCategoryName = MilestoneCategory.Name,Name= MilestoneSubCategory.Name});

            return _MilestoneSubCategory;
        }

        internal static string IntToString(int i)
        {
            return i.ToString();
        }
    }
}
