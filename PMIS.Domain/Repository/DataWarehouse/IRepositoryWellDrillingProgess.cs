/*
 * Declares building drilling plan progress for one well and inserting actual progress for one
 * project report.
 */
using System;

namespace PMIS.Domain.Repository.DataWarehouse
{
    public interface IRepositoryWellDrillingProgess
    {
        string MakeWellDrillingPlanProgress(Guid ProjectGUID, int WellID);

        string InsertWellDrillingActualProgress(Guid ProjectGUID, int ProjectReportID, Guid UserGUID);
    }
}
