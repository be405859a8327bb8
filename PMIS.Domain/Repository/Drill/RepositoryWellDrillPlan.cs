/*
 * Stores and reads weekly planned drilled depths for a well under a project replan, through a
 * shared database context. SaveData replaces a replan's plan rows for one well with incoming rows,
 * GetAllWellDrillPlanByWellGUID lays saved depths over the project's full list of reports, and
 * ApplyProgress copies a replan's rows into the project's latest active replan. Both writing
 * methods only stage removals and additions on the context, so the changes persist once that
 * context is saved. Replans, work package baselines and project reports are linked through the
 * replan's baseline number and the baseline's start and finish dates.
 */
using PMIS.Domain.Entities;
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.Athuntication.AthunticationBaseTable;
using PMIS.Domain.Entities.Drill;
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.Drill;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PMIS.Domain.Repository.Drill
{
    public class RepositoryWellDrillPlan : IRepositoryWellDrillPlan
    {
        /// <summary>
        /// Shared by every method, so changes staged by SaveData or ApplyProgress sit on the same
        /// context until it is saved.
        /// </summary>
        protected readonly PMISDBContext Context;
        public RepositoryWellDrillPlan(PMISDBContext context)
        {
            Context = context;
        }
        /// <summary>
        /// Returns 1 when the replan is active or the well's work package has no baseline with the
        /// replan's baseline number, and 2 once rows are staged. Every new row gets the WellID of
        /// the first incoming row, whatever WellID the other rows carry.
        /// </summary>
        public int SaveData(WellDrillPlanGeneral WellDrillPlanGeneral)
        {
            var WellID = WellDrillPlanGeneral.WellDrillPlans.FirstOrDefault().WellID;
            var cWell = Context.Wells.Where(w => w.ID == WellID).FirstOrDefault();
            var cWorkPackage = cWell.WorkPackage;
            var cProject = cWell.WorkPackage.Project;
            var cProjectReplan = Context.ProjectReplans.Where(w => w.GUID == WellDrillPlanGeneral.ProjectReplanGUID).FirstOrDefault();
            if (cProjectReplan.isActive)
                return 1;
            var cWorkPackageBaseline = Context.WorkPackageBaselines.Where(w => w.WorkPackageID == cWorkPackage.ID
                && w.WpBaselineNo == cProjectReplan.WpBaselineNo).FirstOrDefault();
            if (cWorkPackageBaseline == null)
                return 1;
            var allowedReportsNo =
                (from cProjectReport in Context.ProjectReports
                 where cProjectReport.ProjectID == cProject.ID
                 && cProjectReport.EffectiveReportDate >= cWorkPackageBaseline.WpBaselineStart
                 && cProjectReport.EffectiveReportDate <= cWorkPackageBaseline.WpBaselineFinish
                 select cProjectReport.ReportNO).ToList();

            var minWeekToDisplay = allowedReportsNo.DefaultIfEmpty().Min();
            var maxWeekToDisplay = allowedReportsNo.DefaultIfEmpty().Max();

            // Removing before adding makes this a full replacement: existing rows for reports 3, 4
            // and 5 with incoming rows for 4 and 6 leave only 4 and 6.
            Context.WellDrillPlans.RemoveRange(cWell.WellDrillPlans.Where(w => w.ProjectReplanID == cProjectReplan.ID));
            Context.WellDrillPlans.AddRange(WellDrillPlanGeneral.WellDrillPlans.Select(s => new Entities.Drill.WellDrillPlan()
            {
                DrilledDepth = s.DrilledDepth,
                ReportNO = s.ReportNO,
                WellID = WellID,
                ProjectReplanID=cProjectReplan.ID,
            }));
            return 2;
        }

        /// <summary>
        /// Produces one row per report of the replan's project, ordered by ReportNO. ID and
        /// DrilledDepth fall back to their default values when no saved row matches. CanEdit is
        /// false for active replans, matching SaveData's refusal. Display is true only when a
        /// baseline exists and the report date lies inclusively between its start and finish.
        /// </summary>
        public List<PMIS.Infrastructure.ViewModels.Drill.WellDrillPlan> GetAllWellDrillPlanByWellGUID(Guid WellGUID, Guid ProjectReplaneGUID)
        {
            var cWell = Context.Wells.Where(w => w.GUID == WellGUID).FirstOrDefault();
            var cProjectReplan = Context.ProjectReplans.Where(w => w.GUID == ProjectReplaneGUID).FirstOrDefault();
            var cWorkPackageBaseline = Context.WorkPackageBaselines.Where(w => w.WorkPackageID == cWell.WorkPackageID
                && w.WpBaselineNo == cProjectReplan.WpBaselineNo).FirstOrDefault();
            // Casting to a nullable decimal makes Max return null for a well with no holes, which
            // then becomes 0.
            var MaxDrillDepth = cWell.WellHoles.Select(s => (decimal?)s.HoleDepthEnd).Max() ?? 0;
            // True when any milestone of the well has a plan in this replan with a Finish value.
            var HasStartMilestone = cWell.WellMilestones.Any(a => a.WellMilestonePlans.Any(p => p.ProjectReplanID == cProjectReplan.ID && p.Finish != null));
            var cWellDrillPlans = cWell.WellDrillPlans.Where(w => w.ProjectReplanID == cProjectReplan.ID).ToList();
            var ProjectReports = Context.ProjectReports.Where(w => w.ProjectID == cProjectReplan.ProjectID).OrderBy(o => o.ReportNO).ToList();
            return ProjectReports.Select(s => new PMIS.Infrastructure.ViewModels.Drill.WellDrillPlan()
            {
                ID = cWellDrillPlans.Where(w => w.ReportNO == s.ReportNO).Select(p => p.ID).FirstOrDefault(),
                WellID = cWell.ID,
                WellName = cWell.Name,
                ReportNO = s.ReportNO,
                WeekDate = s.EffectiveReportShamsiDate,
                DrilledDepth = cWellDrillPlans.Where(w => w.ReportNO == s.ReportNO).Select(p => p.DrilledDepth).FirstOrDefault(),
                MaxDrillDepth = MaxDrillDepth,
                CanEdit = !cProjectReplan.isActive,
                Display = cWorkPackageBaseline != null
                    && s.EffectiveReportDate >= cWorkPackageBaseline.WpBaselineStart
                    && s.EffectiveReportDate <= cWorkPackageBaseline.WpBaselineFinish,
                HasStartMilestone = HasStartMilestone
            }).ToList();
        }

        /// <summary>
        /// Returns false when the source replan is both active and draft, when the project has no
        /// active replan, when that replan has no baseline for this well's work package, or when no
        /// report falls inside that baseline's window.
        /// </summary>
        public bool ApplyProgress(Guid WellGUID, Guid ProjectReplaneGUID)
        {
            var cWell = Context.Wells.Where(w => w.GUID == WellGUID).FirstOrDefault();
            var cProjectReplan = Context.ProjectReplans.Where(w => w.GUID == ProjectReplaneGUID).FirstOrDefault();
            if (cProjectReplan.isActive && cProjectReplan.isDraft) return false;

            // The target is the project's active replan with the highest baseline number.
            var DProjectReplan = Context.ProjectReplans.Where(w => w.ProjectID == cProjectReplan.ProjectID && w.isActive).OrderByDescending(w => w.WpBaselineNo).FirstOrDefault();
            if (DProjectReplan == null) return false;
            var cWorkPackageBaseline = Context.WorkPackageBaselines.Where(w => w.WorkPackageID == cWell.WorkPackageID
                && w.WpBaselineNo == DProjectReplan.WpBaselineNo).FirstOrDefault();
            if (cWorkPackageBaseline == null) return false;
            var allowedReportsNo =
                (from cProjectReport in Context.ProjectReports
                 where cProjectReport.ProjectID == DProjectReplan.ProjectID
                 && cProjectReport.EffectiveReportDate >= cWorkPackageBaseline.WpBaselineStart
                 && cProjectReport.EffectiveReportDate <= cWorkPackageBaseline.WpBaselineFinish
                 select cProjectReport.ReportNO).ToList();
            if (allowedReportsNo.Count == 0) return false;

            // Materialized before the target's rows are removed. Source rows for reports 1 to 10
            // with a window covering reports 3 to 6 give the target exactly rows 3 to 6, and every
            // earlier target row is dropped.
            var swell = cWell.WellDrillPlans.Where(w => w.ProjectReplanID == cProjectReplan.ID && allowedReportsNo.Contains(w.ReportNO)).ToList();
            Context.WellDrillPlans.RemoveRange(cWell.WellDrillPlans.Where(w => w.ProjectReplanID == DProjectReplan.ID).ToList());
            Context.WellDrillPlans.AddRange(swell.Select(s => new Entities.Drill.WellDrillPlan()
            {
                DrilledDepth = s.DrilledDepth,
                ReportNO = s.ReportNO,
                WellID = cWell.ID,
                ProjectReplanID = DProjectReplan.ID,
            }).ToList());
            return true;
        }

        /// <summary>
        /// Returns the plan rows of one replan, given by ID, for every well of the project
        /// identified by its GUID.
        /// </summary>
        public List<Entities.Drill.WellDrillPlan> GetAllForPlanning(Guid ProjectGUID, int ProjectReplaneID)
        {
            return Context.WellDrillPlans.Where(w => w.ProjectReplanID == ProjectReplaneID
                && w.Well.WorkPackage.Project.GUID == ProjectGUID).ToList();
        }

        /// <summary>
        /// Wells are matched to the project through their work package.
        /// </summary>
        public List<Entities.DrillBase.Well> GetAllProjectWell(Guid ProjectGUID)
        {
            return Context.Wells.Where(w => w.WorkPackage.Project.GUID == ProjectGUID).ToList();
        }

    }
}
