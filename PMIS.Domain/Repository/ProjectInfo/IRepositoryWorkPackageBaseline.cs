/*
 * Reads and writes work package baselines for a project and replan, as deferred grid queries,
 * loaded planning lists or Excel rows. It also saves, removes by baseline number and finds the
 * highest baseline number.
 */
using PMIS.Domain.Entities;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.ProjectInfo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PMIS.Domain.Repository.ProjectInfo
{
    public interface IRepositoryWorkPackageBaseline
    {

        /// <summary>
        /// This and the next method take both project and replan GUIDs and return queries that are
        /// not run until enumerated.
        /// </summary>
        IQueryable<WorkPackageBaselineForGrid> GetAllWorkPackageBaselineByProjectGUIDProjectReplaneGUID(Guid ProjectGUID, Guid ProjectReplaneGUID, Boolean IsWbs);
        
        IQueryable<WorkPackageBaselineForGrid> GetAllWorkPackageBaselineByProjectGUIDProjectReplaneGUIDForPlannig(Guid ProjectGUID, Guid ProjectReplaneGUID, Boolean IsWbs);

        /// <summary>
        /// Takes only the replan GUID and returns a list that is already loaded.
        /// </summary>
        List<WorkPackageBaselineForGrid> GetAllWorkPackageBaselineByProjectReplaneGUIDForPlannig(Guid ProjectReplaneGUID, Boolean IsWbs);

        /// <summary>
        /// Returns rows shaped for an Excel template rather than for a grid.
        /// </summary>
        List<WorkPackageBaselineForExcelTemp> GetAllWorkPackageBaselineByProjectReplaneGUIDForExcel(Guid ProjectReplaneGUID, Boolean IsWbs);


        /// <summary>
        /// Saves a whole list and returns an int, not an ErrorMessage.
        /// </summary>
        int SaveData(List<PMIS.Infrastructure.ViewModels.ProjectInfo.WorkPackageBaseline> WorkPackageBaselines);
        List<PMIS.Domain.Entities.ProjectInfo.WorkPackageBaseline> GetAllWorkPackageBaselineByProjectGUID(Guid ProjectGUID, int WpBaselineNo);
        /// <summary>
        /// Keyed by the integer ProjectID, unlike the GUID reads, so a GUID must be resolved first.
        /// </summary>
        Boolean RemoveAllByWpBaselineNO(int ProjectID,int WpBaselineNo);

        /// <summary>
        /// Nullable, so callers must handle a project for which no maximum is returned.
        /// </summary>
        int? GetMaxWpBaseline(Guid ProjectGUID);
    }
}
