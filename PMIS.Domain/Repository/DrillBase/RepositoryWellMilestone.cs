/*
 * Reads and updates well milestone data through the shared database context. GetByGUID fetches one
 * milestone entity. GetByWellGUID builds one view row per milestone type, flagging whether the
 * well has that milestone and whether plan or progress rows reference it. ApplyPlan copies
 * milestone finish dates from one project replan into that project's latest active replan.
 * ApplyPlan only edits tracked entities and stages new rows, so its changes persist only once the
 * context is saved.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PMIS.Domain.Entities.Drill;


using ProjectInfo = PMIS.Domain.Entities.ProjectInfo;
using Well = PMIS.Domain.Entities.DrillBase.Well;
using WellMilestone = PMIS.Domain.Entities.DrillBase.WellMilestone;
using WellMilestonePlan = PMIS.Domain.Entities.Drill.WellMilestonePlan;
using PMIS.Infrastructure;
using Microsoft.EntityFrameworkCore;
using PMIS.Domain.Entities.DrillBase;
using PMIS.Infrastructure.ViewModels.DrillBase;
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.Drill;

namespace PMIS.Domain.Repository.DrillBase
{
    public class RepositoryWellMilestone : IRepositoryWellMilestone

    {

        /// <summary>
        /// Set once by the constructor; every query, and every row ApplyPlan stages, goes through
        /// it.
        /// </summary>
        protected readonly PMISDBContext Context;

        public RepositoryWellMilestone(PMISDBContext context)
        {

            Context = context;
        }

        public WellMilestone GetByGUID(Guid GUID)
        {
            // Returns null when no milestone has that GUID.
            var result = Context.WellMilestones.Where(w => w.GUID == GUID).FirstOrDefault();

            return result;
        }

        public  List<PMIS.Infrastructure.ViewModels.DrillBase.WellMilestone> GetByWellGUID(Guid WellGUID)

        {
            // Starts from every milestone type, unselected, so the result has one row per type
            // whether or not the well uses it.
            List<PMIS.Infrastructure.ViewModels.DrillBase.WellMilestone> result = Context.WellMilestoneTypes.Select(s => new PMIS.Infrastructure.ViewModels.DrillBase.WellMilestone()
            {
                WellMilestoneTypeID = s.ID,
                WellMilestoneTypeName = s.Name,
                RowOrder = s.RowOrder,
                isSelected = false,
            }).ToList();

            // Finds the milestones of the well matched by GUID, each with flags for whether any
            // plan or progress row references it.
            var selected = (from WellMilestone in Context.WellMilestones
                        join Well in Context.Wells on WellMilestone.WellID equals Well.ID
                        where Well.GUID == WellGUID
                        select new
                        {
                            WellMilestoneTypeID = WellMilestone.WellMilestoneTypeID,
                            UsedInPlan = Context.WellMilestonePlans.Where(w => w.WellMilestoneID == WellMilestone.ID).Count() > 0,
                            UsedInProgress = Context.WellMilestoneProgresses.Where(w => w.WellMilestoneID == WellMilestone.ID).Count() > 0

                        }
                      ).ToList();

            foreach (PMIS.Infrastructure.ViewModels.DrillBase.WellMilestone MileStoneType in result)
            {
                // If the well has several milestones of one type, only the first match sets the
                // flags.
                var ft = selected.Where(w => w.WellMilestoneTypeID == MileStoneType.WellMilestoneTypeID).FirstOrDefault();
                if (ft != null)
                {
                    MileStoneType.isSelected = true;
                    MileStoneType.UsedInPlan = ft.UsedInPlan;
                    MileStoneType.UsedInProgress = ft.UsedInProgress;
                }

            }
            return result=result.OrderBy(x => x.RowOrder).ToList();
        }


        /// <summary>
        /// Returns false, changing nothing, when the given replan is both active and draft;
        /// otherwise returns true.
        /// </summary>
        public bool  ApplyPlan(Guid ProjectReplaneGUID)
        {
            var ProjectReplane = Context.ProjectReplans.Where(w => w.GUID == ProjectReplaneGUID).FirstOrDefault();
            if (ProjectReplane.isActive && ProjectReplane.isDraft) return false;




            // The destination is the project's active replan with the highest WpBaselineNo, which
            // may be the source replan itself. Its start and end dates bound the updated finish
            // dates.
            var DProjectReplane = Context.ProjectReplans.Where(w => w.ProjectID == ProjectReplane.ProjectID && w.isActive).OrderByDescending(w => w.WpBaselineNo).FirstOrDefault();

            var BaseLinestartDate = DProjectReplane.StartDate;
            var BaseLinefinishDate = DProjectReplane.EndDate;

            var swell = Context.WellMilestonePlans.Where(w => w.ProjectReplanID == ProjectReplane.ID).ToList<WellMilestonePlan>();
           
            var dwell = Context.WellMilestonePlans.Where(w => w.ProjectReplanID == DProjectReplane.ID).ToList();


            foreach (var cWellMilestoneDestnation in dwell)
            {

                var swm1 = swell.Where(x=> x.WellMilestoneID == cWellMilestoneDestnation.WellMilestoneID).FirstOrDefault();
                if (swm1 == null) continue;
                // For milestone IDs 11 and 4, a destination that already has a Shamsi finish is
                // overwritten only when the source has one too. All other milestones always take
                // the source date.
                if ((cWellMilestoneDestnation.WellMilestoneID!=11 && cWellMilestoneDestnation.WellMilestoneID!=4)||
                    (cWellMilestoneDestnation.ShamsiFinish.Length == 0 || swm1.ShamsiFinish.Length > 0))
                {  

                    cWellMilestoneDestnation.Finish = swm1.Finish;
                    cWellMilestoneDestnation.ShamsiFinish = swm1.ShamsiFinish;
                    // Clamps the date to the baseline window. For example, a source finish two
                    // days before StartDate becomes StartDate, and its Shamsi text is rebuilt by
                    // MyType.CPersian.
                    if (cWellMilestoneDestnation.Finish < BaseLinestartDate )
                     {
                         cWellMilestoneDestnation.Finish = BaseLinestartDate;
                         cWellMilestoneDestnation.ShamsiFinish = MyType.CPersian(BaseLinestartDate);
                     }

                    if (cWellMilestoneDestnation.Finish > BaseLinefinishDate)
                     {
                         cWellMilestoneDestnation.Finish = BaseLinefinishDate;
                         cWellMilestoneDestnation.ShamsiFinish = MyType.CPersian(BaseLinefinishDate);
                     }
                
                   
                }
            }

            var dwm2ID = dwell.Select(x => x.WellMilestoneID).ToList();

       


            // Source milestones with no plan row in the destination are copied as new rows under
            // the destination replan, keeping the source date without clamping.
            var diff = swell.Where(x => !dwm2ID.Contains(x.WellMilestoneID));
            var dwm = new List<WellMilestonePlan>();
            foreach (var ftion in diff)
            {
                dwm.Add(new WellMilestonePlan() {
                    Finish= ftion.Finish,
                    ShamsiFinish= ftion.ShamsiFinish,
                    ProjectReplanID = DProjectReplane.ID,
                    WellMilestoneID = ftion.WellMilestoneID
                });

            }
            // Only staged on the context; nothing is saved here.
            Context.WellMilestonePlans.AddRange(dwm);
            return true;



        }
    }
}
