using System.Data;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;

using DbInfo = PMIS.Domain.Entities.DbInfo;
using ErrorLogs = PMIS.Domain.Entities.ErrorLogs;
using Persons = PMIS.Domain.Entities.Persons;
using RecyclableLog = PMIS.Domain.Entities.RecyclableLog;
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
            
            return Context.WellMilestoneTypes.Select(wellMilestoneType =>
                new WellMilestoneTypeForGrid
                {
                    ID = wellMilestoneType.ID,
                    Name = wellMilestoneType.Name,
                    RowOrder = wellMilestoneType.RowOrder,
                }).AsQueryable();
        }        
    }
}
