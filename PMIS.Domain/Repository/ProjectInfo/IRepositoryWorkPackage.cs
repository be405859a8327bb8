/*
 * Reads work packages: an entity by GUID, a check on whether a package number is free, grid
 * queries for a project, and combo lists.
 */
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Infrastructure.ViewModels.ProjectInfo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PMIS.Domain.Repository.ProjectInfo
{
    public interface IRepositoryWorkPackage
    {
        PMIS.Domain.Entities.ProjectInfo.WorkPackage GetByGUID(Guid Guid);
        /// <summary>
        /// The same package number is checked within one package type and one integer ProjectID.
        /// </summary>
        Boolean CheckWorkPackageNoNotDefine(string WPNo, int WorkPackageTypeID, int ProjectID);
        /// <summary>
        /// The Full variant and the two overloads below all return deferred grid queries for the
        /// same project.
        /// </summary>
        IQueryable<WorkPackageForGrid> GetWorkPackageInfoByProjectGUIDFull(Guid ProjectGUID);
        IQueryable<WorkPackageForGrid> GetWorkPackageInfoByProjectGUID(Guid ProjectGUID);
        /// <summary>
        /// Overload picked when the caller passes IsWBS; the one-argument form leaves that choice
        /// to the implementation.
        /// </summary>
        IQueryable<WorkPackageForGrid> GetWorkPackageInfoByProjectGUID(Guid ProjectGUID, Boolean IsWBS);
        /// <summary>
        /// isWBS defaults to null, so leaving it out is different from passing false.
        /// </summary>
        List<WorkPackageForCombo> GetAllForCombo(Guid projectGUID, bool? isWBS = null);
        /// <summary>
        /// IsWBS has no default here, so callers must pass it, even as null.
        /// </summary>
        List<WorkPackageForCombo> GetAllForCombo_WithAllProject(Guid ProjectGUID, bool? IsWBS);
    }
}
