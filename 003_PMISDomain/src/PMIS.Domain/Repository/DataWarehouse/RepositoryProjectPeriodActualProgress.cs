using Microsoft.EntityFrameworkCore;
using PMIS.Infrastructure;
using PMIS.Infrastructure.ViewModels.DataWarehouse;
using PMIS.Domain.Entities.ProjectInfo;

namespace PMIS.Domain.Repository.DataWarehouse
{
    public class RepositoryProjectPeriodActualProgress: IRepositoryProjectPeriodActualProgress
    {

  
        protected readonly PMISDBContext Context;

        public RepositoryProjectPeriodActualProgress(PMISDBContext context)
        {
            Context = context;
            
        }


    }

    internal class TempWorkPackageWeeklyPlanProgress
    {
        public int WorkPackageID { get; set; }

        public decimal PlanPercentComplete { get; set; }

        public int WeekNo { get; set; }
    }

    internal class TempWorkPackageTypeWeeklyPlanProgress
    {
        public int? WorkPackageTypeID { get; set; }

        public decimal PlanPercentComplete { get; set; }

        public int WeekNo { get; set; }
    }


}
