/*
 * Looks up well holes in two forms: view-model queries for a well or for a project a user can see,
 * and one stored entity by GUID.
 */
using PMIS.Domain.Entities.DrillBase;
using PMIS.Infrastructure.ViewModels.DrillBase;
using System;
using System.Linq;

namespace PMIS.Domain.Repository.DrillBase
{
    public interface IRepositoryWellHole
    {
        /// <summary>
        /// Names are fully qualified because both imported namespaces define WellHole, so the short
        /// name would not compile. The IQueryable is not run until it is enumerated, so callers can
        /// add filters first.
        /// </summary>
        IQueryable<PMIS.Infrastructure.ViewModels.DrillBase.WellHole> GetByWellGUID(Guid WellGUID);
        IQueryable<PMIS.Infrastructure.ViewModels.DrillBase.WellHole> GetByProjectGUID(Guid ProjectGUID, Guid UserGUID);
        PMIS.Domain.Entities.DrillBase.WellHole GetByGUID(Guid GUID);
    }
}
