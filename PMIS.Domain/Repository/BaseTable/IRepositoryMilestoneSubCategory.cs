/*
 * Exposes milestone subcategories as an IQueryable of view models.
 */
using PMIS.Infrastructure.ViewModels.BaseTable;
using System.Linq;

namespace PMIS.Domain.Repository.BaseTable
{
    public interface IRepositoryMilestoneSubCategory
    {
        IQueryable<MilestoneSubCategory> GetAll();
    }
}
