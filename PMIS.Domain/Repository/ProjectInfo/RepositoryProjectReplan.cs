/*
 * Manages project replans (numbered rebaselines of a project's plan) through one shared
 * PMISDBContext. It lists replans for a combo or a grid and loads one by GUID. SaveData makes a
 * new replan with the next baseline number and copies forward from earlier replans: work package
 * baselines with their weekly plans, milestone baselines, well drill plans and well milestone
 * plans, with finish dates clipped to the new end date. ProjectExtendtCurrentPlan pushes an
 * existing replan's end date later, and DeleteByGUID removes a draft replan with its baselines.
 * SaveData and DeleteByGUID only stage changes on the context, so the caller must save them;
 * ProjectExtendtCurrentPlan saves for itself.
 */
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.Drill;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Domain.Repository;
using PMIS.Domain.Repository.WeeklyReport;
using PMIS.Infrastructure;
using PMIS.Infrastructure.ViewModels.ProjectInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using PMIS.Domain.Repository.Drill;


namespace PMIS.Domain.Repository.ProjectInfo
{
    public class RepositoryProjectReplan : IRepositoryProjectReplan
    {
        /// <summary>
        /// The helper repositories built inside SaveData receive this same context, so everything
        /// they stage goes into one unit of work.
        /// </summary>
        protected readonly PMISDBContext Context;
        public RepositoryProjectReplan(PMISDBContext context)
        {
            this.Context = context;
        }
        /// <summary>
        /// Inner-joins projects to replans and keeps the rows whose project has ProjectGUID, so an
        /// unknown GUID gives an empty list. RowNumber holds the replan's database ID, not a
        /// running index, so the descending sort puts the most recently inserted replan first.
        /// </summary>
        public List<ProjectReplanForCombo> GetAllProjectReplanByProjectGUIDForCombo(Guid ProjectGUID)
        {
            return Context.Projects.Join(
                              Context.ProjectReplans,
                               (Project) => Project.ID,
                              (ProjectPlan) => ProjectPlan.ProjectID,
                              (Project, ProjectPlan) => new
                              {
                                  Project,
                                  ProjectPlan
                              }
                             )
                             .Where(h => h.Project.GUID == ProjectGUID)
                             .Select(h => new ProjectReplanForCombo()
                             {
                                 isActive = h.ProjectPlan.isActive,
                                 isDraft = h.ProjectPlan.isDraft,
                                 RowNumber = h.ProjectPlan.ID,
                                 GUID = h.ProjectPlan.GUID,
                                 Name = h.ProjectPlan.Name
                             }).OrderByDescending(o => o.RowNumber).ToList();

        }

        /// <summary>
        /// Returns an unexecuted query, so the caller can still page or filter it before it runs.
        /// Rows are ordered by baseline number, newest first, and the user's name and family are
        /// joined with one space inside the query.
        /// </summary>
        public IQueryable<ProjectReplanForGrid> GetAllProjectReplanByProjectGUIDForGrid(Guid ProjectGUID)
        {
            return Context.ProjectReplans
                             .Where(w => w.Project.GUID == ProjectGUID)
                             .OrderByDescending(o => o.WpBaselineNo)
                             .Select(s => new ProjectReplanForGrid()
                             {
                                 GUID = s.GUID,
                                 Name = s.Name,
                                 StartDate = s.StartDate,
                                 StartShamsiDate = s.StartShamsiDate,
                                 EndDate = s.EndDate,
                                 EndShamsiDate = s.EndShamsiDate,
                                 ApplayShamsiDate = s.ApplayShamsiDate,
                                 isDraft = s.isDraft,
                                 isActive = s.isActive,
                                 WpBaseLineNo = s.WpBaselineNo,
                                 UserFullName = s.User.Name + " " + s.User.Family
                             });
        }

        public PMIS.Domain.Entities.ProjectInfo.ProjectReplan GetByGUID(Guid GUID)
        {
            // Returns null when no replan has this GUID.
            return Context.ProjectReplans.Where(w => w.GUID == GUID).FirstOrDefault();
        }

        /// <summary>
        /// Builds a new replan entity and copies the earlier plan data under its baseline number,
        /// then returns the new GUID. Nothing is written to the database here.
        /// </summary>
        public Guid SaveData(PMIS.Infrastructure.ViewModels.ProjectInfo.ProjectReplan ProjectReplan)
        {
            // 100 is used two ways: as the weight (WpPrice) of the project-level work package and
            // as the plan percent for weekly rows padded in below.
            int DefaultWeight = 100;

            var User = Context.Users.Where(w => w.GUID == ProjectReplan.UserGUID).FirstOrDefault();
            // Both lookups must match existing rows, because _Project and User are dereferenced
            // below with no null check.
            var _Project = Context.Projects.Where(w => w.GUID == ProjectReplan.ProjectGUID).FirstOrDefault();
            RepositoryWorkPackage RepositoryWorkPackage = new RepositoryWorkPackage(Context);
            var AllWorkPackages = _Project.WorkPackages;
            var AllProjectMilestone = _Project.ProjectMilestones;
            var AllProjectReplan = Context.ProjectReplans.Where(w => w.ProjectID == _Project.ID).ToList();
            // This is the database ID, not the baseline number, of the replan with the highest
            // baseline number, or 0 when the project has none. The well plan copies below are
            // picked by it.
            int maxID = AllProjectReplan.OrderByDescending(o => o.WpBaselineNo).Select(s => s.ID).FirstOrDefault();
            int wpNo = 0;
            // -1 stands for no active replan and is passed unchanged to the baseline lookups.
            int ActiveReplanNo = -1;
            if (AllProjectReplan.Count() > 0) {
                var maxWpNo = AllProjectReplan.Max(m => m.WpBaselineNo);
                if (AllProjectReplan.Where(w=>w.isActive).Count()> 0) {
                    ActiveReplanNo = AllProjectReplan.Where(w => w.isActive).Max(m => m.WpBaselineNo);
                }
                // The next baseline number is one past the highest in use: existing numbers 0, 1
                // and 2 give 3, and a project with no replans starts at 0.
                wpNo = maxWpNo + 1;
            }
                      
            // The earlier replans are tracked entities, so clearing their flags here means the new
            // replan is the only active one once the caller saves.
            if (ProjectReplan.isActive)
            {
                foreach (var x in AllProjectReplan)
                {
                    x.isActive = false;
                }
            }
            if (ProjectReplan.Note == null)
            {
                ProjectReplan.Note = "";
            }
              
            var _ProjectReport = new PMIS.Domain.Entities.ProjectInfo.ProjectReplan();
            _ProjectReport.GUID = Guid.NewGuid();
            _ProjectReport.Name = ProjectReplan.Name;
            _ProjectReport.StartDate = ProjectReplan.StartDate;
            _ProjectReport.EndDate = ProjectReplan.EndDate;
            _ProjectReport.ApplayDate = DateTime.Now;
            _ProjectReport.StartShamsiDate = MyType.CPersian(ProjectReplan.StartDate);
            _ProjectReport.EndShamsiDate = MyType.CPersian(ProjectReplan.EndDate);
            _ProjectReport.ApplayShamsiDate = MyType.CPersian(DateTime.Now);
            _ProjectReport.ProjectID = _Project.ID;
            _ProjectReport.UserID = User.ID;
            _ProjectReport.isDraft = ProjectReplan.isDraft;
            _ProjectReport.isActive = ProjectReplan.isActive;
            _ProjectReport.Note = ProjectReplan.Note;
            _ProjectReport.WpBaselineNo = wpNo;
            Context.ProjectReplans.Add(_ProjectReport);
            int period = 0;
            // period is the last week number whose weekly plan rows the copied baselines will
            // carry. GenerateProjectReport gets the new end date and active flag before the
            // copying starts.
            period = MyType.CInt(new RepositoryProject(Context).GenerateProjectReport(_Project.GUID.Value, ProjectReplan.isActive,ProjectReplan.EndDate))-1;

            var wpBaseline = new List<Entities.ProjectInfo.WorkPackageBaseline>();
            DateTime? _Date = null;
            DateTime? _Date2 = null;
            RepositoryWorkPackageBaseline RepositoryWorkPackageBaseline = new RepositoryWorkPackageBaseline(Context);
            // These are the baselines of the active replan's number, so the copies build on the
            // active plan, not on the newest draft.
            var PrevWpBaselines = RepositoryWorkPackageBaseline.GetAllWorkPackageBaselineByProjectGUID(ProjectReplan.ProjectGUID, ActiveReplanNo);
            // The project-level work package (type 0) gets a baseline that spans the whole new
            // replan with the default weight.
            var prjWorkPackage = AllWorkPackages.Where(w => w.WorkPackageTypeID == 0).FirstOrDefault();
            if (prjWorkPackage != null)
            {
                wpBaseline.Add(new Entities.ProjectInfo.WorkPackageBaseline()
                {
                    WorkPackageID = prjWorkPackage.ID,
                    WpBaselineNo = _ProjectReport.WpBaselineNo,
                    WpPrice = DefaultWeight,
                    WpBaselineStart = ProjectReplan.StartDate,
                    WpBaselineShamsiStart = MyType.CPersian(ProjectReplan.StartDate),
                    WpBaselineFinish = ProjectReplan.EndDate,
                    WpBaselineShamsiFinish = MyType.CPersian(ProjectReplan.EndDate)
                });

            }
             
            if (PrevWpBaselines.Count() > 0)
            {
                foreach (var item in PrevWpBaselines)
                {
                    // Start is kept, finish is capped at the new end date, and start is pulled
                    // back to finish if it would pass it. Example: an old span of 1 Mar to 30 Jun
                    // with a new end of 31 May becomes 1 Mar to 31 May, and an old start of 10 Jun
                    // becomes 31 May.
                    _Date = item.WpBaselineStart;
                    if (item.WpBaselineFinish > ProjectReplan.EndDate)
                    {
                        _Date2 = ProjectReplan.EndDate;
                    }
                    else
                    {
                        _Date2 = item.WpBaselineFinish;
                    }
                    if (_Date > _Date2)
                    {
                        _Date = _Date2;
                    }
                    var _WpBaseline  = new Entities.ProjectInfo.WorkPackageBaseline() {
                        WorkPackageID = item.WorkPackageID,
                        WpBaselineStart = _Date,
                        WpBaselineShamsiStart = MyType.CPersian(_Date),
                        WpBaselineFinish = _Date2,
                        WpBaselineShamsiFinish = MyType.CPersian(_Date2),
                        WpBaselineNo = _ProjectReport.WpBaselineNo,
                        WpPrice = item.WpPrice
                    };

                    // Weeks are read in order, so maxweeklyno ends as the last old week, including
                    // weeks beyond period. Only weeks up to period are copied.
                    var maxweeklyno = 0;
                    foreach (var weeklyoldplan in item.WorkPackageWeeklyPlanProgresses.OrderBy(o => o.WeekNo))
                    {
                        maxweeklyno = weeklyoldplan.WeekNo.Value;
                        if (weeklyoldplan.WeekNo <= period)
                        {
                            _WpBaseline.WorkPackageWeeklyPlanProgresses.Add(new Entities.ProjectInfo.WorkPackageWeeklyPlanProgress()
                            {
                                WeekNo = weeklyoldplan.WeekNo,
                                ReportPeriodTypeID = _Project.ReportPeriodTypeID,
                                PlanPercentComplete = weeklyoldplan.PlanPercentComplete
                            });
                        }
                    }
                    // If the old plan stops before period, the missing weeks are filled at 100.
                    // Old weeks 1 to 8 with period 10 copy 1 to 8 and add 9 and 10; old weeks 1 to
                    // 12 with period 10 copy 1 to 10 and add nothing.
                    if (maxweeklyno < period)
                    {
                        for (int i = maxweeklyno + 1; i <= period; i++)
                        {
                            _WpBaseline.WorkPackageWeeklyPlanProgresses.Add(new Entities.ProjectInfo.WorkPackageWeeklyPlanProgress()
                            {
                                WeekNo = i,
                                ReportPeriodTypeID = _Project.ReportPeriodTypeID,
                                PlanPercentComplete = DefaultWeight
                            });
                        }
                    }
                    wpBaseline.Add(_WpBaseline);
                }



            }

            // Staged only; the new baselines are written when the caller saves.
            Context.WorkPackageBaselines.AddRange(wpBaseline);

            #region process milestone


            var mlBaseline = new List<Entities.ProjectInfo.MilestoneBaseline>();

            RepositoryMilestoneBaseline RepositoryMilestoneBaseline = new RepositoryMilestoneBaseline(Context);

            // Milestone baselines come from the active baseline number, like the work package
            // baselines. Each finish date is capped at the new end date, and the Shamsi text stays
            // empty when there is no finish date.
            var oldMilestoneBaseline = RepositoryMilestoneBaseline.GetAllMilestoneBaselineByProjectGUID(ProjectReplan.ProjectGUID, ActiveReplanNo);

            DateTime? _DateMB = null;
            string Callendarz = "";


            if (oldMilestoneBaseline.Count() > 0)
            {
                foreach (var item in oldMilestoneBaseline)
                {
                    Callendarz = "";
                    if (item.BaselineFinish > ProjectReplan.EndDate)
                    {
                        _DateMB = ProjectReplan.EndDate;
                    }
                    else
                    {
                        _DateMB = item.BaselineFinish;
                    }
                    if (_DateMB != null)
                    {
                        Callendarz = MyType.CPersian(_DateMB);
                    }
                      
                    mlBaseline.Add(new Entities.ProjectInfo.MilestoneBaseline()
                    {
                        ProjectMilestoneID = item.ProjectMilestoneID,
                        GUID = Guid.NewGuid(),
                        BaselineFinish = _DateMB,
                        BaselineShamsiFinish = Callendarz,
                        BaselineNo = _ProjectReport.WpBaselineNo
                    });

                }

            }

            Context.MilestoneBaselines.AddRange(mlBaseline);
            #endregion



            #region process Wells
            var allWellDrillPlan = new List<WellDrillPlan>();
            var repositoryWellDrillPlan = new Domain.Repository.Drill.RepositoryWellDrillPlan(this.Context);
            // The well plans are selected by maxID, the replan with the highest baseline number.
            // That replan can differ from the active one used for the work package and milestone
            // baselines.
            var OldWellDrillPlans = repositoryWellDrillPlan.GetAllForPlanning(ProjectReplan.ProjectGUID, maxID);
            repositoryWellDrillPlan.GetAllProjectWell(ProjectReplan.ProjectGUID);


            if (OldWellDrillPlans.Count() > 0)
            {
                foreach (var item in OldWellDrillPlans)
                {
                    // Linking through the ProjectReplan navigation lets the context set the
                    // foreign key when the new replan is inserted.
                    allWellDrillPlan.Add(new WellDrillPlan()
                    {
                        DrilledDepth = item.DrilledDepth,
                        ReportNO = item.ReportNO,
                        WellID = item.WellID,
                        ProjectReplan = _ProjectReport
                    });



                }
            }
            Context.WellDrillPlans.AddRange(allWellDrillPlan);
            #endregion

            #region process Wellmilestone


            var allWellMilestonePlan = new List<WellMilestonePlan>();

            var repositoryWellMilestonePlan = new RepositoryWellMilestonePlan(this.Context);
            var OldWellMilestonePlans = repositoryWellMilestonePlan.GetAllForPlanning(ProjectReplan.ProjectGUID, maxID);
            DateTime? _DateWM = null;
            string Callendarzw = "";

            // Same end-date cap as the milestones, but a missing finish date leaves ShamsiFinish
            // null here, not empty.
            foreach (var item in OldWellMilestonePlans)
            {
                Callendarzw = "";


                if (item.Finish > ProjectReplan.EndDate)
                {
                    _DateWM = ProjectReplan.EndDate;
                }
                else
                {
                    _DateWM = item.Finish;
                }


                if (_DateWM != null)
                {
                    Callendarzw = MyType.CPersian(_DateWM);
                }
                else
                {
                    Callendarzw = null;
                }


                allWellMilestonePlan.Add(new WellMilestonePlan()
                {
                    Finish = _DateWM,
                    ShamsiFinish = Callendarzw,
                    ProjectReplan = _ProjectReport,
                    WellMilestoneID = item.WellMilestoneID
                });




            }
            
            Context.WellMilestonePlans.AddRange(allWellMilestonePlan);




            #endregion

            // For an active replan, the latest weekly report is moved onto the new replan when
            // neither the executor nor the manager has approved it. Its first ProjectReport is
            // relinked.
            if (ProjectReplan.isActive)
            {
                RepositoryWeeklyReport RepositoryWeeklyReport = new RepositoryWeeklyReport(Context);
                var Report = RepositoryWeeklyReport.GetLastReport(ProjectReplan.ProjectGUID);
                if (Report != null)
                {
                    if (Report.ExecutorApproved != true && Report.ManagerApproved != true)
                    {
                        var pr = Report.ProjectReports.FirstOrDefault();
                        pr.ProjectReplan = new PMIS.Domain.Entities.ProjectInfo.ProjectReplan();
                        pr.ProjectReplan = _ProjectReport;
                    }


                }
            }

            // The GUID is set in code, so it is valid before the caller saves.
            return _ProjectReport.GUID;



        }
        /// <summary>
        /// Pushes the replan's end date later and also extends the project-level work package
        /// baseline with the same baseline number. Other work package baselines and milestone
        /// baselines are left unchanged.
        /// </summary>
        public string ProjectExtendtCurrentPlan(Guid ProjectReplaneGUID, Guid UserGUID, string eDate)
        {
            // The date comes in with '*' in place of '/' and is parsed with Convert.ToDateTime, so
            // the result depends on the current culture's date format.
            var m_eDate = Convert.ToDateTime(eDate.Replace("*", "/"));
            var _ProjectReplan = Context.ProjectReplans.Where(x => x.GUID == ProjectReplaneGUID).FirstOrDefault();
            var Project = Context.Projects.Where(w => w.ID == _ProjectReplan.ProjectID).FirstOrDefault();
            // The project must have a type-0 work package that has a baseline for this replan's
            // number, since both lookups are dereferenced directly.
            var WBaseLine = Context.WorkPackages.Where(x => x.ProjectID == _ProjectReplan.ProjectID && x.WorkPackageTypeID == 0).FirstOrDefault().WorkPackageBaselines.Where(x => x.WpBaselineNo == _ProjectReplan.WpBaselineNo).FirstOrDefault();
            var user = Context.Users.Where(x => x.GUID == UserGUID && x.isActive == true).FirstOrDefault();
            // An end date equal to the current one is refused too. The method then returns a
            // message string instead of "OK", and nothing is changed.
            if (_ProjectReplan.EndDate >= m_eDate){
                return "بازه انتخاب شده کوچکتر از بازه اصلی میباشد و ادامه عملیات امکان پذیر نمیباشد";

            }
            _ProjectReplan.EndDate = m_eDate;
            _ProjectReplan.EndShamsiDate = MyType.CPersian(m_eDate);
            WBaseLine.WpBaselineShamsiFinish = MyType.CPersian(m_eDate);
            WBaseLine.WpBaselineFinish = m_eDate;
            // Saving before the report is regenerated means any queries GenerateProjectReport
            // makes read the new end dates from the database.
            Context.SaveChanges();
            new RepositoryProject(Context).GenerateProjectReport(Project.GUID.Value, _ProjectReplan.isActive, m_eDate);
            return "OK";
        }
        /// <summary>
        /// Only draft replans can be deleted; any other replan returns false and is left as it is.
        /// The removals are staged, so the caller must save.
        /// </summary>
        public bool DeleteByGUID(Guid GUID)
        {
            var _ProjectReport = Context.ProjectReplans.Where(w => w.GUID == GUID).FirstOrDefault();
            if (_ProjectReport.isDraft)
            {
                var ProjectWorkPackages = Context.WorkPackages.Where(w => w.ProjectID == _ProjectReport.ProjectID).Select(s => s.ID).ToList();

                var ProjectMilestones = Context.ProjectMilestones.Where(w => w.ProjectID == _ProjectReport.ProjectID).Select(s => s.ID).ToList();

                // Baseline numbers are counted per project, so rows are also filtered by this
                // project's work package and milestone IDs to avoid touching other projects'
                // baselines with the same number.
                Context.WorkPackageBaselines.RemoveRange(Context.WorkPackageBaselines.Where(w => w.WpBaselineNo == _ProjectReport.WpBaselineNo && ProjectWorkPackages.Contains(w.WorkPackageID)).ToList());

                Context.MilestoneBaselines.RemoveRange(Context.MilestoneBaselines.Where(w => w.BaselineNo == _ProjectReport.WpBaselineNo && ProjectMilestones.Contains(w.ProjectMilestoneID)).ToList());
               
                // The well plan collections are emptied before the replan itself is removed.
                _ProjectReport.WellDrillPlans.Clear();
                _ProjectReport.WellMilestonePlans.Clear();
                Context.ProjectReplans.Remove(_ProjectReport);
                return true;
            }
            else
                return false;

        }
    }
}
