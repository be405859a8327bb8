/*
 * Keeps per-replan baseline rows for work packages: price, start and finish dates, and
 * Persian-calendar text for those dates, grouped by WpBaselineNo. Most readers take a
 * ProjectReplan GUID, use its WpBaselineNo (or -1 if the replan is missing), and filter baselines
 * by project and the IsWbs flag of the package type. Some readers return deferred queries, and
 * others return materialized lists. RemoveAllByWpBaselineNO and SaveData only stage deletes, adds
 * and updates on the context and never call SaveChanges, so their changes persist only when the
 * caller saves the context.
 */
using Microsoft.EntityFrameworkCore;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Infrastructure.ViewModels.ProjectInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using PMIS.Infrastructure;
using DM = PMIS.Domain.Entities.ProjectInfo;
using VM = PMIS.Infrastructure.ViewModels.ProjectInfo;
namespace PMIS.Domain.Repository.ProjectInfo
{
    public class RepositoryWorkPackageBaseline : IRepositoryWorkPackageBaseline
    {
        protected readonly PMISDBContext Context;
        public RepositoryWorkPackageBaseline(PMISDBContext context)
        {
            Context = context;
        }

        /// <summary>
        /// Joins baselines to their work packages so it can filter by the package's ProjectID, then
        /// marks each match for deletion. It returns true whether or not any rows matched.
        /// </summary>
        public bool RemoveAllByWpBaselineNO(int ProjectID, int WpBaselineNo)
        {
            var WorkPackageBaselines = Context.WorkPackageBaselines;
            Context.WorkPackageBaselines.RemoveRange(WorkPackageBaselines.Join(Context.WorkPackages,
                                                                              WorkPackageBaseline => WorkPackageBaseline.WorkPackageID,
                                                                              WorkPackage => WorkPackage.ID,
                                                                              (WorkPackageBaseline, WorkPackage) =>
                                                                                                      new
                                                                                                      {
                                                                                                          WorkPackageBaseline,
                                                                                                          WorkPackage
                                                                                                      })
                                              .Where(t => t.WorkPackage.ProjectID == ProjectID && t.WorkPackageBaseline.WpBaselineNo == WpBaselineNo)
                                              .Select(t => t.WorkPackageBaseline)
            );
            return true;
        }

        /// <summary>
        /// The rows come back as a materialized list of entities, not view models, and only for the
        /// given baseline number.
        /// </summary>
        public List<DM.WorkPackageBaseline> GetAllWorkPackageBaselineByProjectGUID(Guid ProjectGUID, int WpBaselineNo)
        {
            //بدون بسته ی کل پروژه که برای هر برنامه جداگانه ساخته میشود
            return Context.WorkPackageBaselines.Where(w => w.WorkPackage.Project.GUID == ProjectGUID
                && w.WpBaselineNo == WpBaselineNo
                && w.WorkPackage.WorkPackageTypeID != 0).ToList();
        }

        /// <summary>
        /// This is an inner filter on baseline rows: a work package appears only if it already has
        /// a row for the replan's baseline number. Type-0 packages appear here, but with CanPlan
        /// false.
        /// </summary>
        public IQueryable<WorkPackageBaselineForGrid> GetAllWorkPackageBaselineByProjectGUIDProjectReplaneGUID(Guid ProjectGUID, Guid ProjectReplaneGUID, bool IsWbs)
        {
            var ProjectReplan = Context.ProjectReplans.Where(w => w.GUID == ProjectReplaneGUID).FirstOrDefault();
            // An unknown replan GUID falls back to baseline number -1 instead of throwing.
            int WpBaselineNo = ProjectReplan == null ? -1 : ProjectReplan.WpBaselineNo;
            return Context.WorkPackageBaselines.Where(w => w.WorkPackage.Project.GUID == ProjectGUID
                && w.WpBaselineNo == WpBaselineNo
                && w.WorkPackage.WorkPackageType.IsWbs == IsWbs)
                .OrderBy(o => o.WorkPackage.WorkPackageNo)
                .Select(s => new WorkPackageBaselineForGrid()
                {
                    ID = s.ID,
                    WorkPackageGUID = s.WorkPackage.GUID.Value,
                    WorkPackageID = s.WorkPackageID,
                    WorkPackageNo = s.WorkPackage.WorkPackageNo,
                    WorkPackageName = s.WorkPackage.Name,
                    WpBaselineNo = s.WpBaselineNo,
                    CanPlan = s.WorkPackage.WorkPackageTypeID != 0,
                    WpPrice = s.WpPrice,
                    WpBaselineStart = s.WpBaselineStart,
                    WpBaselineShamsiStart = s.WpBaselineShamsiStart,
                    WpBaselineFinish = s.WpBaselineFinish,
                    WpBaselineShamsiFinish = s.WpBaselineShamsiFinish
                });
        }

        /// <summary>
        /// The query-syntax join with DefaultIfEmpty is a left outer join. The baseline-number
        /// filter is applied before the join, so packages whose baselines belong to other numbers
        /// still appear, with null baseline fields, rather than being dropped.
        /// </summary>
        public IQueryable<WorkPackageBaselineForGrid> GetAllWorkPackageBaselineByProjectGUIDProjectReplaneGUIDForPlannig(Guid ProjectGUID, Guid ProjectReplaneGUID, bool IsWbs)
        {
            //همه ی بسته های کاری پروژه همراه با خط مبنای آن ها در این برنامه (اگر وجود داشته باشد)
            var ProjectReplan = Context.ProjectReplans.Where(w => w.GUID == ProjectReplaneGUID).FirstOrDefault();
            int WpBaselineNo = ProjectReplan == null ? -1 : ProjectReplan.WpBaselineNo;
            return (from WorkPackage in Context.WorkPackages
                    join WorkPackageBaseline in Context.WorkPackageBaselines.Where(w => w.WpBaselineNo == WpBaselineNo)
                    on WorkPackage.ID equals WorkPackageBaseline.WorkPackageID into WorkPackageBaselines
                    from WorkPackageBaseline in WorkPackageBaselines.DefaultIfEmpty()
                    where WorkPackage.Project.GUID == ProjectGUID
                    && WorkPackage.WorkPackageType.IsWbs == IsWbs
                    orderby WorkPackage.WorkPackageNo
                    select new WorkPackageBaselineForGrid()
                    {
                        // A package without a matching baseline gets ID 0 and null price and
                        // dates. CanPlan is false for it, so a package needs a baseline row for
                        // this number before it can be planned. WpBaselineNo echoes the resolved
                        // number even for such rows, so it is -1 when the replan was not found.
                        ID = WorkPackageBaseline == null ? 0 : WorkPackageBaseline.ID,
                        WorkPackageGUID = WorkPackage.GUID.Value,
                        WorkPackageID = WorkPackage.ID,
                        WorkPackageNo = WorkPackage.WorkPackageNo,
                        WorkPackageName = WorkPackage.Name,
                        WpBaselineNo = WpBaselineNo,
                        CanPlan = WorkPackageBaseline != null && WorkPackage.WorkPackageTypeID != 0,
                        WpPrice = WorkPackageBaseline == null ? null : (decimal?)WorkPackageBaseline.WpPrice,
                        WpBaselineStart = WorkPackageBaseline == null ? null : WorkPackageBaseline.WpBaselineStart,
                        WpBaselineShamsiStart = WorkPackageBaseline == null ? null : WorkPackageBaseline.WpBaselineShamsiStart,
                        WpBaselineFinish = WorkPackageBaseline == null ? null : WorkPackageBaseline.WpBaselineFinish,
                        WpBaselineShamsiFinish = WorkPackageBaseline == null ? null : WorkPackageBaseline.WpBaselineShamsiFinish
                    });
        }

        /// <summary>
        /// An unknown replan returns an empty list. Otherwise the project GUID comes from the
        /// replan's Project navigation, and the call delegates to the left-join query above.
        /// </summary>
        public List<WorkPackageBaselineForGrid> GetAllWorkPackageBaselineByProjectReplaneGUIDForPlannig(Guid ProjectReplaneGUID, bool IsWbs)
        {
            var ProjectReplan = Context.ProjectReplans.Where(w => w.GUID == ProjectReplaneGUID).FirstOrDefault();
            if (ProjectReplan == null)
                return new List<WorkPackageBaselineForGrid>();
            return GetAllWorkPackageBaselineByProjectGUIDProjectReplaneGUIDForPlannig(ProjectReplan.Project.GUID.Value, ProjectReplaneGUID, IsWbs).ToList();
        }

        /// <summary>
        /// Unlike the planning query, this lists only existing baseline rows. It filters by
        /// ProjectID and WpBaselineNo straight from the replan, and it materializes the rows for
        /// export.
        /// </summary>
        public List<WorkPackageBaselineForExcelTemp> GetAllWorkPackageBaselineByProjectReplaneGUIDForExcel(Guid ProjectReplaneGUID, bool IsWbs)
        {
            var ProjectReplan = Context.ProjectReplans.Where(w => w.GUID == ProjectReplaneGUID).FirstOrDefault();
            if (ProjectReplan == null)
                return new List<WorkPackageBaselineForExcelTemp>();
            return Context.WorkPackageBaselines.Where(w => w.WorkPackage.ProjectID == ProjectReplan.ProjectID
                && w.WpBaselineNo == ProjectReplan.WpBaselineNo
                && w.WorkPackage.WorkPackageType.IsWbs == IsWbs)
                .OrderBy(o => o.WorkPackage.WorkPackageNo)
                .Select(s => new WorkPackageBaselineForExcelTemp()
                {
                    WorkPackageBaselineID = s.ID,
                    WorkPackageGUID = s.WorkPackage.GUID.Value,
                    WorkPackageNo = s.WorkPackage.WorkPackageNo,
                    WorkPackageName = s.WorkPackage.Name,
                    WpBaselineShamsiStart = s.WpBaselineShamsiStart,
                    WpBaselineStart = s.WpBaselineStart,
                    WpBaselineShamsiFinish = s.WpBaselineShamsiFinish,
                    WpBaselineFinish = s.WpBaselineFinish,
                    WpPrice = s.WpPrice
                }).ToList();
        }

        /// <summary>
        /// Returns a status code: 0 for an empty list, 1 when the matching replan is active
        /// (locked), and 2 after the upserts are staged. The lock check uses the first item only,
        /// taking its work package's project and its WpBaselineNo. Every item is then written under
        /// that first baseline number.
        /// </summary>
        public int SaveData(List<VM.WorkPackageBaseline> WorkPackageBaselines)
        {
            if (WorkPackageBaselines.Count() == 0)
                return 0;
            var _WorkPackageBaseline = WorkPackageBaselines.FirstOrDefault();

            var _WorkPackage = Context.WorkPackages.Where(w => w.GUID == _WorkPackageBaseline.WorkPackageGUID).FirstOrDefault();
            var isKeyOpen = Context.ProjectReplans.Where(w => w.WpBaselineNo == _WorkPackageBaseline.WpBaselineNo
            && w.ProjectID == _WorkPackage.ProjectID).FirstOrDefault().isActive;
            if (isKeyOpen)
                return 1;

            var WpBaselineNo = _WorkPackageBaseline.WpBaselineNo;
            DM.WorkPackage WP = new DM.WorkPackage();
            DM.WorkPackageBaseline Entity = new DM.WorkPackageBaseline();
            foreach (var cWorkPackageBaseline in WorkPackageBaselines)
            {
                WP = Context.WorkPackages.Where(w => w.GUID == cWorkPackageBaseline.WorkPackageGUID).FirstOrDefault();
                // The upsert key is the pair (WorkPackageID, WpBaselineNo). When no row exists, a
                // new entity is added to the context, and the field assignments below apply to
                // either the new or the existing tracked entity.
                Entity = Context.WorkPackageBaselines.Where(w => w.WorkPackageID == WP.ID && w.WpBaselineNo == WpBaselineNo).FirstOrDefault();
                if (Entity == null)
                {
                    Entity = new DM.WorkPackageBaseline()
                    {
                        WorkPackageID = WP.ID,
                        WpBaselineNo = WpBaselineNo.Value
                    };
                    Context.WorkPackageBaselines.Add(Entity);
                }
                // A missing price is stored as 0 rather than null.
                Entity.WpPrice = cWorkPackageBaseline.WpPrice ?? 0;
                Entity.WpBaselineStart = cWorkPackageBaseline.WpBaselineStart;
                // The Shamsi text is computed with CPersian only when the date is present, so it
                // stays null alongside a null date.
                Entity.WpBaselineShamsiStart = cWorkPackageBaseline.WpBaselineStart == null ? null : cWorkPackageBaseline.WpBaselineStart.CPersian();
                Entity.WpBaselineFinish = cWorkPackageBaseline.WpBaselineFinish;
                Entity.WpBaselineShamsiFinish = cWorkPackageBaseline.WpBaselineFinish == null ? null : cWorkPackageBaseline.WpBaselineFinish.CPersian();
            }
            // Code 2 means staged, not saved; the caller still has to save the context.
            return 2;
        }

        /// <summary>
        /// Casting to int? makes Max return null for a project with no baselines. Without the cast,
        /// Max over an empty set would throw.
        /// </summary>
        public int? GetMaxWpBaseline(Guid ProjectGUID)
        {
            return Context.WorkPackageBaselines.Where(w => w.WorkPackage.Project.GUID == ProjectGUID).Max(m => (int?)m.WpBaselineNo);
        }
    }
}
