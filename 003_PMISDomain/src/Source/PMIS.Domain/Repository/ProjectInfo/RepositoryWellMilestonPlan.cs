using PMIS.Domain.Entities.Athuntication;
using PMIS.Infrastructure.ViewModels.Drill;

namespace PMIS.Domain.Repository.ProjectInfo
{
    public class RepositoryWellMilestonePlan : IRepositoryWellMilestonePlan
    {
        protected readonly PMISDBContext Context;

        public RepositoryWellMilestonePlan(PMISDBContext context)
        {
            Context = context;
        }
    }
}
