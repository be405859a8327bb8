/*
 * Reads and writes milestone plan rows. Each row ties a well milestone to a project replan and
 * gives it a planned finish. One query returns the raw plan entities for a replan within a
 * project. Another builds a grid of every well milestone in the replan's project, attaching the
 * plan where one exists. SaveData replaces the submitted plans of a replan unless that replan is
 * active.
 */
using PMIS.Domain.Entities.Athuntication;
using PMIS.Infrastructure;
using PMIS.Infrastructure.ViewModels.Drill;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PMIS.Domain.Repository.ProjectInfo
{
    public class RepositoryWellMilestonePlan : IRepositoryWellMilestonePlan
    {
        protected readonly PMISDBContext Context;

        public RepositoryWellMilestonePlan(PMISDBContext context)
        {
            Context = context;
        }

        /// <summary>
        /// Filters by replan ID and by the project GUID reached through the milestone, well and
        /// work package navigations, so a replan ID belonging to another project yields an empty
        /// list.
        /// </summary>
        public List<PMIS.Domain.Entities.Drill.WellMilestonePlan> GetAllForPlanning(Guid ProjectGUID, int ProjectReplaneID)
        {
            return Context.WellMilestonePlans.Where(w => w.ProjectReplanID == ProjectReplaneID
                && w.WellMilestone.Well.WorkPackage.Project.GUID == ProjectGUID).ToList();
        }

        public List<PMIS.Infrastructure.ViewModels.Drill.WellMilestonePlan> GetAllWellMilestonePlanByProjectReplaneGUIDForPlannig(Guid ProjectReplaneGUID)
        {
            // The replan found by GUID supplies both the ID used to select plans and the project
            // ID used to select milestones.
            var cProjectReplan = Context.ProjectReplans.Where(w => w.GUID == ProjectReplaneGUID).FirstOrDefault();
            var WellMilestonePlans = Context.WellMilestonePlans.Where(w => w.ProjectReplanID == cProjectReplan.ID).ToList();
            // Milestones come from all wells whose work package belongs to the replan's project,
            // whether or not they have a plan. Sorting by well name, then milestone type row
            // order, runs in memory after the first ToList.
            var WellMilestones = (from WellMilestone in Context.WellMilestones
                                  join Well in Context.Wells on WellMilestone.WellID equals Well.ID
                                  join WellMilestoneType in Context.WellMilestoneTypes on WellMilestone.WellMilestoneTypeID equals WellMilestoneType.ID
                                  where Well.WorkPackage.ProjectID == cProjectReplan.ProjectID
                                  select new
                                  {
                                      WellMilestoneID = WellMilestone.ID,
                                      WellMilestoneGUID = WellMilestone.GUID,
                                      WellMilestoneTypeName = WellMilestoneType.Name,
                                      WellGUID = Well.GUID,
                                      WellMilestoneRowOrder = WellMilestoneType.RowOrder,
                                      WellName = Well.Name
                                  }).ToList().OrderBy(o => o.WellName).ThenBy(o => o.WellMilestoneRowOrder).ToList();

            var result = new List<PMIS.Infrastructure.ViewModels.Drill.WellMilestonePlan>();
            foreach (var item in WellMilestones)
            {
                // The first matching plan is used. A milestone with no plan still gets a row, with
                // ID 0 and null finish values, so the grid can show it for entry.
                var cWellMilestonePlan = WellMilestonePlans.Where(w => w.WellMilestoneID == item.WellMilestoneID).FirstOrDefault();
                // RowOrder is read before the Add, so rows are numbered 1, 2, 3 in the sorted
                // order.
                result.Add(new PMIS.Infrastructure.ViewModels.Drill.WellMilestonePlan()
                {
                    ID = cWellMilestonePlan == null ? 0 : cWellMilestonePlan.ID,
                    WellMilestoneGUID = item.WellMilestoneGUID,
                    WellMilestoneTypeName = item.WellMilestoneTypeName,
                    Finish = cWellMilestonePlan == null ? null : cWellMilestonePlan.Finish,
                    ShamsiFinish = cWellMilestonePlan == null ? null : cWellMilestonePlan.ShamsiFinish,
                    WellGUID = item.WellGUID,
                    WellMilestoneRowOrder = item.WellMilestoneRowOrder,
                    WellName = item.WellName,
                    RowOrder = result.Count + 1
                });
            }
            return result;
        }

        /// <summary>
        /// Returns 1 without touching anything when the replan is active, and 2 after staging the
        /// replacement. Removals and additions only go onto Context; this method does not call
        /// SaveChanges.
        /// </summary>
        public int SaveData(WellMilestonePlanGeneral WellMilestonePlanGeneral)
        {
            var cProjectReplan = Context.ProjectReplans.Where(w => w.GUID == WellMilestonePlanGeneral.ProjectReplanGUID).FirstOrDefault();
            if (cProjectReplan.isActive)
                return 1;
            var WellMilestoneGUIDs = WellMilestonePlanGeneral.WellMilestonePlans.Select(s => s.WellMilestoneGUID).ToList();
            // Submitted GUIDs are resolved to milestone rows. Entries whose GUID matches no
            // milestone are dropped from the insert below.
            var WellMilestones = Context.WellMilestones.Where(w => WellMilestoneGUIDs.Contains(w.GUID)).ToList();
            var WellMilestoneIDs = WellMilestones.Select(s => s.ID).ToList();

            // Only this replan's plans for the submitted milestones are removed, so milestones
            // left out of the request keep their plans. Example: with existing plans for A, B and
            // C and a request carrying A and B, A and B are replaced and C stays.
            Context.WellMilestonePlans.RemoveRange(Context.WellMilestonePlans.Where(w => w.ProjectReplanID == cProjectReplan.ID
                && WellMilestoneIDs.Contains(w.WellMilestoneID)).ToList());
            Context.WellMilestonePlans.AddRange(WellMilestonePlanGeneral.WellMilestonePlans
                .Where(w => WellMilestones.Any(a => a.GUID == w.WellMilestoneGUID))
                .Select(s => new PMIS.Domain.Entities.Drill.WellMilestonePlan()
                {
                    Finish = s.Finish,
                    ShamsiFinish = s.Finish == null ? "" : MyType.CPersian(s.Finish),
                    WellMilestoneID = WellMilestones.Where(w => w.GUID == s.WellMilestoneGUID).FirstOrDefault().ID,
                    ProjectReplanID = cProjectReplan.ID,
                }).ToList());
            return 2;
        }
    }
}
