/*
 * Fetches one reservoir entity by GUID, or the view-model reservoirs of a well as a list that has
 * already been loaded.
 */
using PMIS.Domain.Entities.DrillBase;
using PMIS.Infrastructure.ViewModels.DrillBase;
using System;
using System.Collections.Generic;

namespace PMIS.Domain.Repository.DrillBase
{
    public interface IRepositoryWellReservoir
    {
        /// <summary>
        /// Fully qualified because both imported namespaces define WellReservoir.
        /// </summary>
        PMIS.Domain.Entities.DrillBase.WellReservoir GetByGUID(Guid GUID);
        List<PMIS.Infrastructure.ViewModels.DrillBase.WellReservoir> GetByWellGUID(Guid WellGUID);
    }
}
