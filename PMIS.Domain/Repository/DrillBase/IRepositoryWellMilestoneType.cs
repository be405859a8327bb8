/*
 * Returns grid rows of well milestone types as a deferred query that callers can filter or page
 * before it runs.
 */
using PMIS.Infrastructure.ViewModels.DrillBase;
using System.Linq;

namespace PMIS.Domain.Repository.DrillBase
{
    public interface IRepositoryWellMilestoneType
    {
        IQueryable<WellMilestoneTypeForGrid> GetAllForGrid();
    }
}
