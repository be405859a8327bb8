/*
 * Reads well data from the EF Core context, always scoped to a project through each well's work
 * package. GetAll builds a deferred query that projects wells into view models, and
 * GetAllForPlanning narrows that same query to the work packages in the baseline of a chosen
 * project replan. The combo methods run their queries at once and return GUID and name pairs
 * sorted by name. Each combo method filters on different related records: drill plans, started
 * holes or drill progress, or milestones. No state is kept apart from the injected context.
 */
using Microsoft.EntityFrameworkCore;
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.Athuntication.AthunticationBaseTable;
using PMIS.Domain.Entities.Drill;
using PMIS.Domain.Entities.DrillBase;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Domain.Entities.WeeklyReport;
using PMIS.Domain.Repository.Athuntication.User;
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.Drill;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PMIS.Domain.Repository.Drill
{
    public class RepositoryWell : IRepositoryWell
    {
        protected readonly PMISDBContext Context;
        public RepositoryWell(PMISDBContext context)
        {
            Context = context;
        }

        public Well GetByGUID(Guid GUID)
        {
            // Returns null when no well has this GUID.
            return Context.Wells.Where(w => w.GUID == GUID).FirstOrDefault();
        }

        public IQueryable<PMIS.Infrastructure.ViewModels.DrillBase.Well> GetAll(Guid ProjectGUID)
        {
            // The query is not run here, so callers can add filters before it executes, as
            // GetAllForPlanning does. Casting HoleDepthEnd to decimal? makes Min and Max return
            // null for a well with no holes, and the ?? then gives a depth of 0 instead of an
            // error.
            return Context.Wells.Where(w => w.WorkPackage.Project.GUID == ProjectGUID)
                .Select(s => new PMIS.Infrastructure.ViewModels.DrillBase.Well()
                {
                    GUID = s.GUID,
                    WorkPackageGUID = s.WorkPackage.GUID.Value,
                    WorkPackageName = s.WorkPackage.Name,
                    RigID = s.RigID,
                    RigName = s.Rig.Name,
                    WellTypeID = s.WellTypeID,
                    WellTypeName = s.WellType.Name,
                    Name = s.Name,
                    WellLocation = s.WellLocation,
                    MinDepth = s.WellHoles.Min(m => (decimal?)m.HoleDepthEnd) ?? 0,
                    MaxDepth = s.WellHoles.Max(m => (decimal?)m.HoleDepthEnd) ?? 0,
                    TargetedCapacity = s.TargetedCapacity,
                    RealizedCapacity = s.RealizedCapacity,
                    EstimatedDrillingDuration = s.EstimatedDrillingDuration
                });
        }

        public IQueryable<PMIS.Infrastructure.ViewModels.DrillBase.Well> GetAllForPlanning(Guid ProjectGUID, Guid ProjectReplaneGUID)
        {
            var cProjectReplan = Context.ProjectReplans.Where(w => w.GUID == ProjectReplaneGUID).FirstOrDefault();
            // If the replan GUID matches nothing, the baseline number falls back to -1, so the
            // filter below matches only baselines numbered -1.
            var WpBaselineNo = cProjectReplan == null ? -1 : cProjectReplan.WpBaselineNo;
            // This stays an IQueryable, so the Contains in the next line becomes part of one
            // database query instead of loading these GUIDs first.
            var WorkPackageGUIDs = Context.WorkPackageBaselines.Where(w => w.WpBaselineNo == WpBaselineNo).Select(s => s.WorkPackage.GUID.Value);
            // The project filter still applies, so baseline work packages from other projects add
            // no wells.
            return GetAll(ProjectGUID).Where(w => WorkPackageGUIDs.Contains(w.WorkPackageGUID));
        }

        public List<PMIS.Infrastructure.ViewModels.DrillBase.WellForCombo> GetAllForCombo(Guid ProjectGUID)
        {
            return Context.Wells.Where(w => w.WorkPackage.Project.GUID == ProjectGUID)
                .Select(s => new PMIS.Infrastructure.ViewModels.DrillBase.WellForCombo()
                {
                    GUID = s.GUID,
                    Name = s.Name
                }).OrderBy(o => o.Name).ToList();
        }

        public List<PMIS.Infrastructure.ViewModels.DrillBase.WellForCombo> GetAllWellExistPlanForCombo(Guid ProjectGUID)
        {
            return Context.Wells.Where(w => w.WorkPackage.Project.GUID == ProjectGUID && w.WellDrillPlans.Any())
                .Select(s => new PMIS.Infrastructure.ViewModels.DrillBase.WellForCombo()
                {
                    GUID = s.GUID,
                    Name = s.Name
                }).OrderBy(o => o.Name).ToList();
        }

        public List<PMIS.Infrastructure.ViewModels.DrillBase.WellForCombo> GetAllStartedForCombo(Guid ProjectGUID)
        {
            // A well counts as started if any hole has a start date or if any drill progress
            // record exists for it, even when no hole has a start date.
            return Context.Wells.Where(w => w.WorkPackage.Project.GUID == ProjectGUID
                && (w.WellHoles.Any(a => a.StartDate != null) || w.WellDrillProgresses.Any()))
                .Select(s => new PMIS.Infrastructure.ViewModels.DrillBase.WellForCombo()
                {
                    GUID = s.GUID,
                    Name = s.Name
                }).OrderBy(o => o.Name).ToList();
        }

        public List<PMIS.Infrastructure.ViewModels.DrillBase.WellForCombo> GetAllHaveMilestoneWellByProjectGUIDForCombo(Guid ProjectGUID, Guid ProjectReplanGUID)
        {
            // This uses the same -1 fallback as GetAllForPlanning, but here the baseline rows are
            // matched on WorkPackageID instead of on the work package GUID.
            var cProjectReplan = Context.ProjectReplans.Where(w => w.GUID == ProjectReplanGUID).FirstOrDefault();
            var WpBaselineNo = cProjectReplan == null ? -1 : cProjectReplan.WpBaselineNo;
            var WorkPackageIDs = Context.WorkPackageBaselines.Where(w => w.WpBaselineNo == WpBaselineNo).Select(s => s.WorkPackageID);
            return Context.Wells.Where(w => w.WorkPackage.Project.GUID == ProjectGUID && w.WellMilestones.Any()
                && WorkPackageIDs.Contains(w.WorkPackageID))
                .Select(s => new PMIS.Infrastructure.ViewModels.DrillBase.WellForCombo()
                {
                    GUID = s.GUID,
                    Name = s.Name
                }).OrderBy(o => o.Name).ToList();
        }
    }
}
