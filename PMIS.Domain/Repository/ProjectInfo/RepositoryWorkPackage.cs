/*
 * Queries a project's work packages: it checks whether a package number is still free, fetches one
 * package by GUID, and shapes packages into grid rows or combo items. The grid readers return
 * IQueryable built through ToGrid, so filters, paging or sorting added by callers still run in the
 * database. Most readers exclude work package type ID 0, while GetAllForCombo_WithAllProject keeps
 * it whatever IsWBS is.
 */
using PMIS.Domain.Entities.BaseTable;
using System;
using System.Collections.Generic;
using System.Linq;
using PMIS.Domain.Entities.ProjectInfo;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using PMIS.Infrastructure;

namespace PMIS.Domain.Repository.ProjectInfo
{
    public class RepositoryWorkPackage : IRepositoryWorkPackage
    {
        protected readonly PMISDBContext Context;

        public RepositoryWorkPackage(PMISDBContext context)
        {
            Context = context;
        }

        /// <summary>
        /// Returns true when the number is unused in the project among packages whose type has the
        /// same IsWbs flag as the given type. For example, if a WBS package "A1" exists, checking
        /// "A1" with a non-WBS type returns true, and with a WBS type returns false.
        /// </summary>
        public bool CheckWorkPackageNoNotDefine(string WPNo, int WorkPackageTypeID, int ProjectID)
        {
            // IsWbs is nullable, and .Value reads the flag of the given type so the check can
            // compare against it.
            var isWBS = Context.WorkPackageTypes.Where(x => x.ID == WorkPackageTypeID).FirstOrDefault().IsWbs.Value;


            return Context.WorkPackages.Where(w =>
            w.ProjectID == ProjectID &&
            w.WorkPackageNo == WPNo &&
            w.WorkPackageType.IsWbs == isWBS)
            .FirstOrDefault() == null;
        }

        public WorkPackage GetByGUID(Guid GUID)
        {
            return Context.WorkPackages.Where(w => w.GUID == GUID).FirstOrDefault();
        }

        public IQueryable<PMIS.Infrastructure.ViewModels.ProjectInfo.WorkPackageForGrid> GetWorkPackageInfoByProjectGUIDFull(Guid ProjectGUID)
        {
            return ToGrid(Context.WorkPackages.Where(w => w.Project.GUID == ProjectGUID));
        }

        public IQueryable<PMIS.Infrastructure.ViewModels.ProjectInfo.WorkPackageForGrid> GetWorkPackageInfoByProjectGUID(Guid ProjectGUID)
        {
            //بدون بسته ی کل پروژه
            return GetWorkPackageInfoByProjectGUIDFull(ProjectGUID).Where(w => w.WorkPackageTypeID != 0);
        }

        public IQueryable<PMIS.Infrastructure.ViewModels.ProjectInfo.WorkPackageForGrid> GetWorkPackageInfoByProjectGUID(Guid ProjectGUID, bool IsWBS)
        {
            // Unlike the overload above, this filters the entities before projection and also
            // keeps only packages whose type's IsWbs equals IsWBS.
            return ToGrid(Context.WorkPackages.Where(w => w.Project.GUID == ProjectGUID
                && w.WorkPackageTypeID != 0
                && w.WorkPackageType.IsWbs == IsWBS));
        }

        private IQueryable<PMIS.Infrastructure.ViewModels.ProjectInfo.WorkPackageForGrid> ToGrid(IQueryable<WorkPackage> WorkPackages)
        {
            // Rows are ordered by WorkPackageNo. GUID and WorkPackageTypeID are unwrapped with
            // .Value, and a null WpDisabled is shown as false.
            return WorkPackages
                .OrderBy(o => o.WorkPackageNo)
                .Select(s => new PMIS.Infrastructure.ViewModels.ProjectInfo.WorkPackageForGrid()
                {
                    ID = s.ID,
                    GUID = s.GUID.Value,
                    WorkPackageNo = s.WorkPackageNo,
                    Name = s.Name,
                    WorkPackageTypeID = s.WorkPackageTypeID.Value,
                    WorkPackageTypeName = s.WorkPackageType.Name,
                    WpDisabled = s.WpDisabled ?? false
                });
        }

        public List<PMIS.Infrastructure.ViewModels.ProjectInfo.WorkPackageForCombo> GetAllForCombo(Guid ProjectGUID, bool? IsWBS = null)
        {
            // WpDisabled != true keeps packages whose flag is false or null. A null IsWBS turns
            // off the type test; otherwise only matching types remain. Type 0 is left out here.
            return Context.WorkPackages.Where(w => w.Project.GUID == ProjectGUID
                && w.WorkPackageTypeID != 0
                && w.WpDisabled != true
                && (IsWBS == null || w.WorkPackageType.IsWbs == IsWBS))
                .OrderBy(o => o.WorkPackageNo)
                .Select(s => new PMIS.Infrastructure.ViewModels.ProjectInfo.WorkPackageForCombo()
                {
                    GUID = s.GUID,
                    Name = s.Name
                }).ToList();
        }

        /// <summary>
        /// Type ID 0 passes the IsWBS test through the OR, so it appears whichever IsWBS is passed,
        /// as long as it is not disabled. Other types follow the same IsWBS rule as GetAllForCombo.
        /// </summary>
        public List<PMIS.Infrastructure.ViewModels.ProjectInfo.WorkPackageForCombo> GetAllForCombo_WithAllProject(Guid ProjectGUID, bool? IsWBS)
        {
            //همراه با بسته ی کل پروژه
            return Context.WorkPackages.Where(w => w.Project.GUID == ProjectGUID
                && w.WpDisabled != true
                && (w.WorkPackageTypeID == 0 || IsWBS == null || w.WorkPackageType.IsWbs == IsWBS))
                .OrderBy(o => o.WorkPackageNo)
                .Select(s => new PMIS.Infrastructure.ViewModels.ProjectInfo.WorkPackageForCombo()
                {
                    GUID = s.GUID,
                    Name = s.Name
                }).ToList();
        }

    }
}
