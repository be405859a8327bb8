/*
 * Serves milestone types two ways: as view models through an IQueryable, and as the domain entity
 * fetched by GUID.
 */
using PMIS.Domain.Entities.BaseTable;
using PMIS.Infrastructure.ViewModels.BaseTable;
using System;
using System.Linq;

namespace PMIS.Domain.Repository.BaseTable
{
    public interface IRepositoryMilestoneType
    {
        IQueryable<Infrastructure.ViewModels.BaseTable.MilestoneType> GetAll();

        Entities.BaseTable.MilestoneType GetByGUID(Guid GUID);
    }
}
