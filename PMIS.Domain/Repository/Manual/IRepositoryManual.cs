/*
 * Lists manuals of one type as a deferred query, or fetches one stored manual by GUID.
 */
using PMIS.Domain.Entities.Manual;
using System;
using System.Linq;

namespace PMIS.Domain.Repository.Manual
{
    public interface IRepositoryManual
    {
        /// <summary>
        /// AllData defaults to false, so callers that leave it out get whatever narrower set the
        /// false case gives.
        /// </summary>
        IQueryable<PMIS.Infrastructure.ViewModels.Manual.Manual> GetByManualTypeID(int ManualTypeID, Boolean AllData = false);
        PMIS.Domain.Entities.Manual.Manual GetByGUID(Guid GUID);
    }
}
