/*
 * Declares time-behind initialisation at levels 1 and 2 for one project GUID, with flags for WBS
 * level and rebuilding.
 */
using System;

namespace PMIS.Domain.Repository.DataWarehouse
{
    public interface IRepositoryProjectPeriodPlanProgress
    {
        string InitializationTimeBehindLevel2(Guid ProjectGUID, bool IsWbs, bool ReBuildAllPeriod);

        string InitializationTimeBehindLevel1(Guid ProjectGUID, bool IsWbs, bool ReBuildAllPeriod);
    }
}
