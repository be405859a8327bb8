/*
 * Builds and saves the weekly planned percent-complete values for one work-package baseline. To
 * read them, it takes the week list from RepositoryProject.GenerateVirtualProjectReport. It then
 * sets defaults from the baseline's start and finish dates and the replan's active flag, and
 * overlays the stored percents by week number. To save, it replaces every stored week row of the
 * baseline and then asks RepositoryProjectPeriodPlanProgress to re-run its time-behind
 * initialization for the project. An active replan locks both paths: reads mark every week as not
 * editable, and saves return early.
 */
using Microsoft.EntityFrameworkCore;
using PMIS.Domain.Repository.DataWarehouse;
using PMIS.Infrastructure.ViewModels.ProjectInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using VM = PMIS.Infrastructure.ViewModels.ProjectInfo;
using DM = PMIS.Domain.Entities.ProjectInfo;
namespace PMIS.Domain.Repository.ProjectInfo
{
    public class RepositoryWorkPackageWeeklyPlanProgress : IRepositoryWorkPackageWeeklyPlanProgress
    {
        protected readonly PMISDBContext Context;
        public RepositoryWorkPackageWeeklyPlanProgress(PMISDBContext context)
        {
            Context = context;
        }
        public List<VM.WorkPackageWeeklyPlanProgress> GetAllWorkPackageWeeklyPlanProgressByWorkPackageBaselineID
            (Guid ProjectGUID,int WorkPackageBaselineID, Guid ProjectReplaneGUID)
        {
            // An active replan makes every week non-editable and skips the date-based defaults
            // below.
            DM.ProjectReplan CheckReplaneIsActive = Context.ProjectReplans.Where(w => w.GUID == ProjectReplaneGUID).FirstOrDefault();

            List<VM.WorkPackageWeeklyPlanProgress> Results = new List<VM.WorkPackageWeeklyPlanProgress>();

            List<VM.WorkPackageWeeklyPlanProgress> projectReport = new List<VM.WorkPackageWeeklyPlanProgress>();

            DM.WorkPackageBaseline ExistWorkPackageBaseline= Context.WorkPackageBaselines.Where(w => w.ID == WorkPackageBaselineID).FirstOrDefault();

            DateTime? bStartDate = ExistWorkPackageBaseline.WpBaselineStart;

            DateTime? bFinishDate = ExistWorkPackageBaseline.WpBaselineFinish;

            RepositoryProject _repositoryProject = new RepositoryProject(Context);

          // There is one output row per entry of the virtual project report. The weeks therefore
          // come from the project and replan, not from the stored progress rows.
          List<VM.VirtualProjectReport> vProjectReport = _repositoryProject.GenerateVirtualProjectReport(ProjectGUID,ProjectReplaneGUID);

            VM.WorkPackageWeeklyPlanProgress WorkPackageWeeklyPlanProgress = new VM.WorkPackageWeeklyPlanProgress();

            foreach (var virtuallProjectReport in vProjectReport)
            {
                WorkPackageWeeklyPlanProgress = new VM.WorkPackageWeeklyPlanProgress()
                {
                    WeekNO = virtuallProjectReport.WeekNo,
                    WeekDate = virtuallProjectReport.ShamsiDate,
                    PlanPercentComplete = 0,
                    WorkPackageBaselineID = WorkPackageBaselineID,
                    CanEdit = !CheckReplaneIsActive.isActive
                };
                // When the replan is unlocked, weeks starting before the baseline start are fixed
                // at 0 and weeks starting after the finish are fixed at 100, and both are locked.
                // For example, with a finish of 30 March, a week starting 5 April gives 100 and is
                // not editable. If a baseline date is null, the lifted comparison is false and
                // that rule does not apply.
                if (!CheckReplaneIsActive.isActive)
                {
                    if(virtuallProjectReport.sDate < bStartDate)
                    {
                        WorkPackageWeeklyPlanProgress.PlanPercentComplete = 0;
                        WorkPackageWeeklyPlanProgress.CanEdit = false;
                    }
                    if (virtuallProjectReport.sDate > bFinishDate)
                    {
                        WorkPackageWeeklyPlanProgress.PlanPercentComplete = 100;
                        WorkPackageWeeklyPlanProgress.CanEdit = false;
                    }
                }
                projectReport.Add(WorkPackageWeeklyPlanProgress);
            }

            // The stored rows for this baseline are loaded with an empty WeekDate. They are used
            // only as a lookup by WeekNO.
            Results=Context.WorkPackageWeeklyPlanProgress.Where(WorkPackageWeeklyPlanProgress => WorkPackageWeeklyPlanProgress.WorkPackageBaselineID == WorkPackageBaselineID)
                .Select(WorkPackageWeeklyPlanProgress => new VM.WorkPackageWeeklyPlanProgress()
                {
                    WeekNO = WorkPackageWeeklyPlanProgress.WeekNo.Value,
                    WeekDate = "",
                    PlanPercentComplete = WorkPackageWeeklyPlanProgress.PlanPercentComplete.Value,
                    WorkPackageBaselineID = WorkPackageBaselineID
                }).OrderBy(o => o.WeekNO).ToList();

            VM.WorkPackageWeeklyPlanProgress editWorkPackageWeeklyPlanProgress = new VM.WorkPackageWeeklyPlanProgress();

            foreach (VM.WorkPackageWeeklyPlanProgress item in projectReport)
            {
                editWorkPackageWeeklyPlanProgress = Results.Where(w => w.WeekNO == item.WeekNO).FirstOrDefault();

                // A stored value replaces the default unless the default is 100, so weeks after
                // the finish keep 100 whatever is stored. Stored weeks with no matching report
                // week are ignored.
                if (editWorkPackageWeeklyPlanProgress!=null&& item.PlanPercentComplete != 100)
                {
                    item.PlanPercentComplete = editWorkPackageWeeklyPlanProgress.PlanPercentComplete;
                }
            }
            return projectReport.OrderBy(o=>o.WeekNO).ToList();
        }

        /// <summary>
        /// Every item is saved under the first item's WorkPackageBaselineID. Returns 1 if the
        /// matching replan is active, otherwise 2 after the changes are staged.
        /// </summary>
        public int SaveData(List<VM.WorkPackageWeeklyPlanProgress> WorkPackageWeeklyPlanProgresss)
        {
            int WorkPackageBaselineID = WorkPackageWeeklyPlanProgresss.FirstOrDefault().WorkPackageBaselineID;
            //Clear
            DM.WorkPackageBaseline WorkPackageBaseline = Context.WorkPackageBaselines.Where(w => w.ID == WorkPackageBaselineID).FirstOrDefault();

            DM.Project ExistProject = WorkPackageBaseline.WorkPackage.Project;

            // The replan is found by project and the baseline's WpBaselineNo, not by a GUID.
            DM.ProjectReplan CheckReplaneIsActive = Context.ProjectReplans.Where(w => w.ProjectID == ExistProject.ID && w.WpBaselineNo == WorkPackageBaseline.WpBaselineNo).FirstOrDefault();

            

            if(CheckReplaneIsActive.isActive)
            {
                return 1;
            }

            // This is replace-all: every existing week row of the baseline is removed, so any week
            // left out of the input is deleted. New rows get a null ReportPeriodTypeID.
            Context.WorkPackageWeeklyPlanProgress.RemoveRange(WorkPackageBaseline.WorkPackageWeeklyPlanProgresses);
            //Add
            Context.WorkPackageWeeklyPlanProgress.AddRange
                (WorkPackageWeeklyPlanProgresss.Select(s=> new DM.WorkPackageWeeklyPlanProgress()
                {
                    PlanPercentComplete=s.PlanPercentComplete,
                    ReportPeriodTypeID=null,
                    WeekNo=s.WeekNO,
                    WorkPackageBaselineID= WorkPackageBaselineID
                    
                }));

            DataWarehouse.IRepositoryProjectPeriodPlanProgress RepositoryProjectPeriodPlanProgress 
                = new DataWarehouse.RepositoryProjectPeriodPlanProgress(Context);

            // Re-runs the time-behind initialization at levels 1 and 2 for both values of the
            // second argument, after the new rows have been staged.
            RepositoryProjectPeriodPlanProgress.InitializationTimeBehindLevel1(ExistProject.GUID.Value, false,true);
            RepositoryProjectPeriodPlanProgress.InitializationTimeBehindLevel1(ExistProject.GUID.Value, true,true);
            RepositoryProjectPeriodPlanProgress.InitializationTimeBehindLevel2(ExistProject.GUID.Value, false,true);
            RepositoryProjectPeriodPlanProgress.InitializationTimeBehindLevel2(ExistProject.GUID.Value, true,true);

            return 2;
        }

        

    }
}
