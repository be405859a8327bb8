/*
 * Reads and builds project data on top of a PMISDBContext. It looks up projects by GUID, filters
 * them to what a user may see, and lays out a project's numbered report periods from its start
 * date to its end date. GenerateProjectReport and GenerateVirtualProjectReport step through dates
 * the same way, and both move a period whose day count is a multiple of seven forward to a start
 * weekday through FindNextStartDateForWeekly. GenerateProjectReport does not call SaveChanges,
 * while SetDefaultUserTypeSchedulePattern saves at once. The two week-closed checks use user type,
 * project membership and weekly report approvals, and GetProjectPercent merges plan and actual
 * progress rows into chart series.
 */
using System;
using System.Linq;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Infrastructure;
using System.Collections.Generic;
using PMIS.Infrastructure.ViewModels.ProjectInfo;
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.BaseTable;
using PMIS.Domain.Entities.WeeklyReport;
using PMIS.Infrastructure.ViewModels.General;
using PMIS.Domain.Entities.DataWarehouse;
namespace PMIS.Domain.Repository.ProjectInfo
{
    /// <summary>
    /// Every method queries Context directly, and nothing is cached between calls.
    /// </summary>
    public class RepositoryProject : IRepositoryProject
    {
        /// <summary>
        /// The single unit of work for all methods; removals and additions staged on it are written
        /// only when SaveChanges is called.
        /// </summary>
        protected readonly PMISDBContext Context;

        public RepositoryProject(PMISDBContext context)
        {
            Context = context;
        }
        /// <summary>
        /// Returns null when no project has this GUID.
        /// </summary>
        public Entities.ProjectInfo.Project GetByGUID(Guid GUID)
        {
            return Context.Projects.Where(w => w.GUID == GUID).FirstOrDefault();
        }
        /// <summary>
        /// Returns an empty list for an unknown user. A ProjectPortfolioID of 0 turns off the
        /// portfolio filter. For example, (u, 3, 0) gives every project linked to u for software 3
        /// across all portfolios. SoftwareID only matters for users who are neither Admin nor type
        /// 2.
        /// </summary>
        public List<Entities.ProjectInfo.Project> GetByUserGUID(Guid UserGuid, int SoftwareID, int ProjectPortfolioID)
        {
            var User = Context.Users.Where(x => x.GUID == UserGuid).FirstOrDefault();
            if (User == null)
            {
                return new List<Entities.ProjectInfo.Project>();
            }
            //admin and engineering deputy see all projects (as in CheckWeekIsClosed), other users their UserProjects of the software
            return Context.Projects.Where(w => (ProjectPortfolioID == 0 || w.ProjectPortfolioID == ProjectPortfolioID)
            && (User.UserTypeID == (int)CommonPMIS.UserTypeEnum.Admin || User.UserTypeID == 2
            || Context.UserProjects.Any(x => x.UserID == User.ID && x.ProjectID == w.ID && x.SoftwareID == SoftwareID)))
            .ToList();
        }
        /// <summary>
        /// An unknown user is not rejected up front here. ID and type fall back to -1, which
        /// matches no privileged type and matches no membership unless a UserProjects row has
        /// UserID -1. Membership here ignores software. The result stays an IQueryable, so it runs
        /// only when the caller enumerates it, and any sorting or paging the caller adds becomes
        /// part of the same query.
        /// </summary>
        public IQueryable<ProjectForGrid> GetAllProjectByUserGUIDForGrid(Guid Guid)
        {
            var User = Context.Users.Where(x => x.GUID == Guid).FirstOrDefault();
            int UserID = User == null ? -1 : User.ID;
            int UserTypeID = User == null ? -1 : User.UserTypeID;
            // ProjectPlanName and ProjectPlanID come from the first replan flagged active. A
            // missing second contract price or exchange rate is shown as 0.
            return Context.Projects.Where(w => UserTypeID == (int)CommonPMIS.UserTypeEnum.Admin || UserTypeID == 2
            || Context.UserProjects.Any(x => x.UserID == UserID && x.ProjectID == w.ID))
            .Select(s => new ProjectForGrid()
            {
                GUID = s.GUID.Value,
                ProjectSubject = s.ProjectSubject,
                ProjectCode = s.ProjectCode,
                AreaName = s.Area.Name,
                ProjectTypeName = s.ProjectType.Name,
                ExecutorNOCName = s.ClientCompany.Name,
                ProjectBudget = s.ProjectBudget.ToString(),
                PreStartMilestoneName = s.PreStartMilestones.Name,
                ReportPeriodTypeName = s.ReportPeriodType.Name,
                CurrencyName = s.Currencys.Name,
                ProjectPlanName = s.ProjectReplans.Where(x => x.isActive == true).Select(x => x.Name).FirstOrDefault(),
                ProjectPlanID = s.ProjectReplans.Where(x => x.isActive == true).Select(x => x.ID).FirstOrDefault(),
                ProjectPortfolioID = s.ProjectPortfolioID,
                CurrencyID2 = s.CurrencyID2,
                ContractPrice2 = s.ContractPrice2 ?? 0,
                ExchangeRate2 = s.ExchangeRate2 ?? 0
            });
        }
        /// <summary>
        /// Returns null when no project matches. Otherwise it returns the contact details of the
        /// client, contractor and MC companies and their named persons.
        /// </summary>
        public PMIS.Infrastructure.ViewModels.ProjectInfo.ProjectInfo GetProjectInfoByProjectGUID(Guid ProjectGUID)
        {
            return Context.Projects.Where(w => w.GUID == ProjectGUID)
                .Select(s => new PMIS.Infrastructure.ViewModels.ProjectInfo.ProjectInfo()
                {
                    ProjectSubject = s.ProjectSubject,
                    ExecutorName = s.ExecutorName,
                    ExecutorMobile = s.ExecutorMobile,
                    ExecutorNOCName = s.ClientCompany.Name,
                    ContractorName = s.ContractorCompany.Name,
                    ContractorManagerName = s.ContractorManagerName,
                    ContractorMobile = s.ContractorMobile,
                    MCName = s.ManagmentContractorCompany.Name,
                    MCManagerName = s.MCManagerName,
                    MCMobile = s.MCMobile
                }).FirstOrDefault();
        }
        /// <summary>
        /// Returns either a fixed message string when a required setting is missing, or, as text,
        /// the number one past the last period built. With isActive false nothing is staged on the
        /// context, so the call only computes that number. With isActive true, old periods from the
        /// new start date on are removed and the new ones added, and both stay pending until
        /// SaveChanges.
        /// </summary>
        public string GenerateProjectReport(Guid ProjectGUID, bool isActive, DateTime? _EndDate = null)
        {
            // Resolved below: the finish date of the latest baseline is used first, and a passed
            // _EndDate overrides it.
            DateTime? EndDate = null;
            var cProject = Context.Projects.Where(w => w.GUID == ProjectGUID).FirstOrDefault();
            if (cProject.ReportPeriodTypeID == null)
            {
                return "مدل گزارش گیری برای پروژه مشخص نشده است";
            }
            int ReportPeriodTypeID = cProject.ReportPeriodTypeID.Value;
            if (cProject.EffectiveDayPeriod == null)
            {
                return "مدت زمان تاریخ موثر مشخص نشده است";
            }
            var EffectiveDayPeriod = cProject.EffectiveDayPeriod.Value;
            var tReportPeriodType = Context.ReportPeriodTypes.Where(w => w.ID == cProject.ReportPeriodTypeID).FirstOrDefault();
            // The highest-numbered report with isGenerated set is where building resumes. Periods
            // without a weekly report are stored with isGenerated false, so they are rebuilt on
            // the next run.
            var LastReportGenerated = Context.ProjectReports.Where(x => x.isGenerated == true && x.ProjectID == cProject.ID).OrderByDescending(x => x.ReportNO).FirstOrDefault();
            DateTime cDateTime;
            DateTime PreEffective;
            int CurrerntWeek;

            // First run: periods start at the actual start and are numbered from 1. The guard
            // tests the Shamsi start text, while the value read is ProjectActualStart.
            if (LastReportGenerated == null)
            {

                if (cProject.ProjectActualShamsiStart == null || cProject.ProjectActualShamsiStart.Length == 0)
                {
                    return "تاریخ شروع پروژه مشخص نشده است";
                }
                cDateTime = cProject.ProjectActualStart.Value;
                CurrerntWeek = 1;
                PreEffective = cProject.ProjectActualStart.Value;
            }
            else
            {
                // Resumed run: the next period starts at the last generated report's effective
                // date, and numbering continues after its ReportNO.
                cDateTime = LastReportGenerated.EffectiveReportDate.Value;
                CurrerntWeek = LastReportGenerated.ReportNO + 1;
                PreEffective = LastReportGenerated.EffectiveReportDate.Value;
            }
            // Only period lengths divisible by seven, such as 7, 14 or 28 days, are moved to the
            // configured weekday. Other lengths keep the raw date.
            if (tReportPeriodType.DayCount % 7 == 0)
            {
                cDateTime = FindNextStartDateForWeekly(cDateTime, cProject.ReportStartDayPeriod.Value);
            }

            // Takes the highest baseline number among active, non-draft replans, or 0 when there
            // is none.
            int LastProjectReplaneWpBaselineNo = (from s in Context.ProjectReplans.Where(w => w.ProjectID == cProject.ID && w.isActive == true && w.isDraft == false)
                                                  select s.WpBaselineNo).OrderByDescending(s => s).FirstOrDefault();

            // Finish date of a WorkPackageTypeID 0 work package in that baseline. The cast to
            // DateTime? makes this null, not a default date, when no row matches, so the null test
            // below works.
            var ProjectReplane = (from WorkPackage in Context.WorkPackages
                                  join WPBaseLine in Context.WorkPackageBaselines on WorkPackage.ID equals WPBaseLine.WorkPackageID
                                  where WorkPackage.WorkPackageTypeID == 0
                                  && WPBaseLine.WpBaselineNo == LastProjectReplaneWpBaselineNo
                                  && WorkPackage.ProjectID == cProject.ID
                                  select (WPBaseLine.WpBaselineFinish as DateTime?)).FirstOrDefault();
            if (ProjectReplane != null)
            {
                EndDate = ProjectReplane;
            }
            if (_EndDate != null)
            {
                EndDate = _EndDate;
            }
            // Without a baseline finish or a passed end date there is no bound for the loop, so
            // the method stops with a message.
            if (EndDate == null)
            {
                return "تاریخ انتهای پروژه قابل تشخیص نمیباشد";
            }
            var CurrentProjectWP = Context.ProjectReplans.Where(x => x.ProjectID == cProject.ID).FirstOrDefault();

            // Drops reports that start on or after the first new period, so rebuilt periods do not
            // sit next to old rows with the same numbers.
            if (isActive)
            {
                var oldreports = Context.ProjectReports.Where(w => w.ReportStartDate >= cDateTime && w.ProjectID == cProject.ID);
                Context.ProjectReports.RemoveRange(oldreports);
            }
            // Loaded once so the per-period lookup runs in memory. A weekly report belongs to a
            // period when its WeekNo equals the ReportNO.
            var ListWeeklyReports = Context.WeeklyReports.Where(x => x.ProjectID == cProject.ID).ToList();
            var ListProjectReports = new List<ProjectReport>();
            // A do-while, so at least one period is built even when the start date is already past
            // EndDate. Example: DayCount 7, EffectiveDayPeriod 9, start on the 1st. Period 1
            // covers the 1st to the 7th with effective date the 10th, the next start is the 8th,
            // and period 2 gets the 10th as its PreEffective date.
            do
            {
                // Post-increment: this period takes the current number, and CurrerntWeek moves one
                // ahead, which is why the returned value is one past the last period.
                var CurrentReportNO = CurrerntWeek++;
                int? WeeklyReportId = ListWeeklyReports.Where(x => x.WeekNo == CurrentReportNO)?.FirstOrDefault()?.ID;
                List<ProjectReport> TempPRCol = ListProjectReports;
                TempPRCol.Add(new ProjectReport()
                {
                    ProjectID = cProject.ID,
                    ProjectReplanID = null,
                    WeeklyReportID = WeeklyReportId,
                    ReportNO = CurrentReportNO,
                    ReportPeriodTypeID = ReportPeriodTypeID,
                    ReportStartDate = cDateTime,
                    ReportStartShamsiDate = MyType.CPersian(cDateTime.ToShortDateString()),
                    ReportEndDate = cDateTime.AddDays(tReportPeriodType.DayCount - 1),
                    ReportEndShamsiDate = MyType.CPersian(cDateTime.AddDays(tReportPeriodType.DayCount - 1).ToShortDateString()),
                    EffectiveReportDate = cDateTime.AddDays(EffectiveDayPeriod),
                    EffectiveReportShamsiDate = MyType.CPersian(cDateTime.AddDays(EffectiveDayPeriod).ToShortDateString()),
                    PreEffectiveReportDate = PreEffective,
                    PreEffectiveReportShamsiDate = MyType.CPersian(PreEffective.ToShortDateString()),
                    isGenerated = WeeklyReportId == null ? false : true
                });
                // Each period's PreEffective date is the previous period's effective date, so the
                // periods chain without gaps.
                PreEffective = cDateTime.AddDays(EffectiveDayPeriod);
                //Adjust DateTime to Next Start
                cDateTime = cDateTime.AddDays(tReportPeriodType.DayCount);
            } while (cDateTime <= EndDate);
            if (isActive)
            {
                Context.ProjectReports.AddRange(ListProjectReports);
            }

            // Example: resuming after report 10 and building periods 11, 12 and 13 returns "14".
            return CurrerntWeek.ToString();
        }
        /// <summary>
        /// A read-only preview of period effective dates for one replan. It always starts at period
        /// 1 from the actual start, ends at the replan's EndDate, and stages nothing on the
        /// context. It returns null when the period type, the effective offset or the start date is
        /// missing.
        /// </summary>
        public List<VirtualProjectReport> GenerateVirtualProjectReport(Guid ProjectGUID, Guid ProjectReplaneGUID)
        {
            var cProject = Context.Projects.Where(w => w.GUID == ProjectGUID).FirstOrDefault();
            var _ProjectReplan = Context.ProjectReplans.Where(w => w.GUID == ProjectReplaneGUID).FirstOrDefault();
            if (cProject.ReportPeriodTypeID == null)
            {
                return null;
            }
            var ReportPeriodTypeID = cProject.ReportPeriodTypeID.Value;
            if (cProject.EffectiveDayPeriod == null)
            {
                return null;
            }
            int EffectiveDayPeriod = cProject.EffectiveDayPeriod.Value;
            var tReportPeriodType = Context.ReportPeriodTypes.Where(w => w.ID == cProject.ReportPeriodTypeID).FirstOrDefault();

            if (cProject.ProjectActualShamsiStart == null || cProject.ProjectActualShamsiStart.Length == 0)
            {
                return null;
            }
            DateTime cDateTime = cProject.ProjectActualStart.Value;
            int CurrerntWeek = 1;
            var PreEffective = cProject.ProjectActualStart.Value;
            if (tReportPeriodType.DayCount % 7 == 0)
            {
                cDateTime = FindNextStartDateForWeekly(cDateTime, cProject.ReportStartDayPeriod.Value);
            }
            // The bound comes from the given replan, not from work package baselines as in
            // GenerateProjectReport.
            var EndDate = _ProjectReplan.EndDate;

            var ListReport = new List<VirtualProjectReport>();
            // A plain while loop, unlike GenerateProjectReport, so a start after EndDate gives an
            // empty list.
            while (cDateTime <= EndDate)
            {
                var CurrentReportNO = CurrerntWeek++;
                // Each entry carries only the period number and its effective date, as a DateTime
                // and as Shamsi text.
                ListReport.Add(new VirtualProjectReport()
                {
                    WeekNo = CurrentReportNO,
                    ShamsiDate = MyType.CPersian(cDateTime.AddDays(EffectiveDayPeriod).ToShortDateString()),
                    sDate = cDateTime.AddDays(EffectiveDayPeriod)
                });
                PreEffective = cDateTime.AddDays(EffectiveDayPeriod);
                //Adjust DateTime to Next Start
                cDateTime = cDateTime.AddDays(tReportPeriodType.DayCount);
            }

            return ListReport;
        }
        /// <summary>
        /// Steps forward one day at a time, at most six steps, until DayOfWeek as an int (Sunday 0
        /// to Saturday 6) equals EffectiveDay. Example: a Wednesday (3) with EffectiveDay 6 gives
        /// the Saturday three days later. A value outside 0 to 6 never matches, and then the input
        /// plus six days is returned.
        /// </summary>
        private DateTime FindNextStartDateForWeekly(DateTime DateNow, int EffectiveDay)
        {
            for (int i = 0; i < 6; i++)
            {
                if ((int)DateNow.DayOfWeek == EffectiveDay)
                {
                    return DateNow;
                }
                DateNow = DateNow.AddDays(1);
            }
            return DateNow;
        }
        /// <summary>
        /// Set Default User Type Data
        /// </summary>
        /// <param name="ProjectGUID"></param>
        /// <param name="ReportPeriodTypeID"></param>
        /// <returns></returns>
        public bool SetDefaultUserTypeSchedulePattern(Guid ProjectGUID, int ReportPeriodTypeID)
        {
            // Copies every pattern of this period type into ProjectUserTypeSchedules for the
            // project and saves at once. Existing schedules are not checked, so calling it twice
            // adds the rows twice. It returns true even when no pattern matched.
            var Project = Context.Projects.Where(w => w.GUID == ProjectGUID).FirstOrDefault();
            var DefaultTypeList = Context.UserTypeSchedulePatterns.Where(w => w.ReportPeriodTypeID == ReportPeriodTypeID).ToList();
            foreach (var item in DefaultTypeList)
            {
                Context.ProjectUserTypeSchedules.Add(new Entities.ProjectInfo.ProjectUserTypeSchedule()
                {
                    EndDay = item.EndDay,
                    EndTime = item.EndTime,
                    FinalApproved = item.FinalApproved,
                    FlowLevel = item.FlowLevel,
                    ProjectID = Project.ID,
                    ReportPeriodTypeID = item.ReportPeriodTypeID,
                    StartDay = item.StartDay,
                    StartTime = item.StartTime,
                    UserTypeID = item.UserTypeID
                });
            }
            Context.SaveChanges();
            return true;
        }
        /// <summary>
        /// True means the period is closed for this user. The checks run in this order: bad or
        /// mismatched inputs close it; other user types need a project link; type 1 with
        /// ignoreAdmin is let through at once; type 2 is always closed out; any executor or manager
        /// approval closes it for everyone; then type 4 is closed by MC approval and type 5 by
        /// contractor approval. Example: with only ContractorApproved set, a linked type 5 user
        /// gets true and a type 4 user gets false.
        /// </summary>
        public bool CheckWeekIsClosed(Guid ProjectGUID, int ProjectReportID, Guid UserGUID, bool ignoreAdmin=false)
        {
            var User = Context.Users.Where(x => x.GUID == UserGUID).FirstOrDefault();
            var Project = Context.Projects.Where(w => w.GUID == ProjectGUID).FirstOrDefault();
            var PReport = Context.ProjectReports.Where(x => x.ID == ProjectReportID).FirstOrDefault();
            // An unknown user, project or report, or a report from another project, is treated as
            // closed.
            if (User == null || Project == null || PReport == null || PReport.ProjectID != Project.ID)
            {
                return true;
            }
            // Every type other than 1 and 2 must have a UserProjects row for the project, of any
            // software.
            if (User.UserTypeID != 1 && User.UserTypeID != 2)
            {
                var userproject = Context.UserProjects.Where(x => x.UserID == User.ID && x.ProjectID == Project.ID).FirstOrDefault();
                if (userproject == null)
                {
                    return true;
                }
            }
            else
            {
                // ignoreAdmin only lets type 1 through. Without it, type 1 goes on to the approval
                // checks below.
                if(User.UserTypeID == 1)
                {
                    if (ignoreAdmin)
                    {
                        return false;
                    }
                }
    
            }
            // Type 2 is always closed out, whatever the approvals.
            if (User.UserTypeID == 2)
            {
                return true;
            }
            // With no weekly report linked, both tests are false, so the period stays open at this
            // step.
            if (PReport.WeeklyReport?.ExecutorApproved == true
             || PReport.WeeklyReport?.ManagerApproved == true)
            {
                return true;
            }

            if (User.UserTypeID == 4)
            {
                if (PReport.WeeklyReport?.MCApproved == true)
                {
                    return true;
                }
            }
            if (User.UserTypeID == 5)
            {
                if (PReport.WeeklyReport?.ContractorApproved == true)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Runs the same checks in the same order as CheckWeekIsClosed, so both give the same
        /// result for every input.
        /// </summary>
        public bool CheckWeekIsClosedAndAllowUserWork(Guid ProjectGUID, int ProjectReportID,Guid UserGUID,bool ignoreAdmin = false)
        {
            var User = Context.Users.Where(x => x.GUID == UserGUID).FirstOrDefault();
            var Project = Context.Projects.Where(w => w.GUID == ProjectGUID).FirstOrDefault();
            var PReport = Context.ProjectReports.Where(x => x.ID == ProjectReportID).FirstOrDefault();
            if (User == null || Project == null || PReport == null || PReport.ProjectID != Project.ID)
            {
                return true;
            }
            if (User.UserTypeID != 1 && User.UserTypeID != 2)
            {
                var userproject = Context.UserProjects.Where(x => x.UserID == User.ID && x.ProjectID == Project.ID).FirstOrDefault();
                if (userproject == null)
                {
                    return true;
                }
            }
            else
            {
                if (User.UserTypeID == 1)
                {
                    if (ignoreAdmin)
                    {
                        return false;
                    }
                }

            }
            if (User.UserTypeID == 2)
            {
                return true;
            }
            if (PReport.WeeklyReport?.ExecutorApproved == true
             || PReport.WeeklyReport?.ManagerApproved == true)
            {
                return true;
            }

            if (User.UserTypeID == 4)
            {
                if (PReport.WeeklyReport?.MCApproved == true)
                {
                    return true;
                }
            }
            if (User.UserTypeID == 5)
            {
                if (PReport.WeeklyReport?.ContractorApproved == true)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Builds chart series for one project. The labels are the distinct report numbers from
        /// plan and actual progress, and each label gets a plan value and executor, contractor and
        /// MC values. Returns null when neither source has a project-level row.
        /// </summary>
        public ProjectPercent GetProjectPercent(Guid Guid, bool isWBS)
        {
            // Only project-level actual rows, with no work package type and no work package.
            var q = (from ProjectPeriodActualProgres in Context.ProjectPeriodActualProgress
                     join Project in Context.Projects on ProjectPeriodActualProgres.ProjectID equals Project.ID
                     where Project.GUID == Guid
                     && ProjectPeriodActualProgres.isWBS == isWBS
                     && ProjectPeriodActualProgres.WorkPackageTypeID == null
                     && ProjectPeriodActualProgres.WorkPackageID == null
                     select new ProjectPercentData()
                     {
                         ProjectID = ProjectPeriodActualProgres.ProjectID,
                         ReportNo = ProjectPeriodActualProgres.ReportNo,
                         Percent = ProjectPeriodActualProgres.ActualPercent,
                         UserTypeVersion = ProjectPeriodActualProgres.UserTypeVersion
                     })
                 .ToList();
            // Plan rows are tagged with UserTypeVersion -1 so they can be told apart from actual
            // rows after the union. This query does not filter on WorkPackageID.
            var q1 = (from ProjectPeriodplanProgres in Context.ProjectPeriodPlanProgress
                      join Project in Context.Projects on ProjectPeriodplanProgres.ProjectID equals Project.ID
                      where Project.GUID == Guid
                      && ProjectPeriodplanProgres.isWBS == isWBS
                      && ProjectPeriodplanProgres.WorkPackageTypeID == null
                      select new ProjectPercentData()
                      {
                          ProjectID = ProjectPeriodplanProgres.ProjectID,
                          ReportNo = ProjectPeriodplanProgres.ReportNo,
                          Percent = ProjectPeriodplanProgres.PlanPercent,
                          UserTypeVersion = -1
                      })
                  .ToList();

            var q2 = q.Union(q1);
            if (q2.Count() == 0)
            {
                return null;
            }

            // Splits by version into the four series filled below: -1 plan, 1 executor, 0
            // contractor, 2 MC.
            var q4 = q2.Where(w => w.UserTypeVersion == -1).Select(s => s).ToList();
            var q11 = q2.Where(w => w.UserTypeVersion == 1).Select(s => s).ToList();
            var q12 = q2.Where(w => w.UserTypeVersion == 0).Select(s => s).ToList();
            var q13 = q2.Where(w => w.UserTypeVersion == 2).Select(s => s).ToList();


            var Result = new ProjectPercent();
            // Numbers are sorted before Distinct, which keeps the first occurrence, so the labels
            // stay in ascending report order.
            Result.Labels.AddRange(q2.OrderBy(o => o.ReportNo).Select(s => s.ReportNo.ToString()).Distinct());
            foreach (var Label in Result.Labels)
            {
                var dataplan = new ProjectPercentData();
                if (q4.Where(w => w.ReportNo.ToString() == Label).Count() > 0)
                {
                    // The plan series gets a value only for labels that have a plan row, so its
                    // length can differ from the label count.
                    Result.ElementsPlan.Add(q4.Where(w => w.ReportNo.ToString() == Label).Select(s => s.Percent).FirstOrDefault());
                }
                // A positive value for the label is used as is. Otherwise the latest positive
                // earlier value is carried forward, or 0 is added, but only while the label is
                // below the series' highest report number; past that the series just ends.
                // Example: executor rows 1:10, 2:0 and 4:30 with labels 1 to 5 give 10, 10, 10,
                // 30, and nothing for 5.
                if (q11.Where(w => w.ReportNo.ToString() == Label).Count() > 0 && q11.Where(w => w.ReportNo.ToString() == Label).FirstOrDefault().Percent > 0)
                {
                    Result.ElementsExecutor.Add(q11.Where(w => w.ReportNo.ToString() == Label).Select(s => s.Percent).FirstOrDefault());
                }
                else if (q11 != null && q11.Count() > 0)
                {
                    var cLable = MyType.CInt(Label);
                    var MaxReportNo = q11.Max(x => x.ReportNo);
                    dataplan = q11.Where(w => w.ReportNo < cLable && MaxReportNo > cLable && w.Percent > 0).OrderByDescending(o => o.ReportNo).FirstOrDefault();
                    if (dataplan != null)
                    {
                        Result.ElementsExecutor.Add(dataplan.Percent);
                    }
                    else if (cLable < MaxReportNo)
                    {
                        Result.ElementsExecutor.Add(0);
                    }
                }
                // The contractor series follows the same carry-forward rule over the version 0
                // rows.
                if (q12.Where(w => w.ReportNo.ToString() == Label).Count() > 0 && q12.Where(w => w.ReportNo.ToString() == Label).FirstOrDefault().Percent > 0)
                {
                    Result.ElementsContractor.Add(q12.Where(w => w.ReportNo.ToString() == Label).Select(s => s.Percent).FirstOrDefault());
                }
                else if (q12 != null && q12.Count() > 0)
                {
                    var cLable = MyType.CInt(Label);
                    var MaxReportNo = q12.Max(x => x.ReportNo);
                    dataplan = q12.Where(w => w.ReportNo < cLable && MaxReportNo > cLable && w.Percent > 0).OrderByDescending(o => o.ReportNo).FirstOrDefault();
                    if (dataplan != null)
                    {
                        Result.ElementsContractor.Add(dataplan.Percent);
                    }
                    else if (cLable < MaxReportNo)
                    {
                        Result.ElementsContractor.Add(0);
                    }
                }
                // The MC series follows the same carry-forward rule over the version 2 rows.
                if (q13.Where(w => w.ReportNo.ToString() == Label).Count() > 0 && q13.Where(w => w.ReportNo.ToString() == Label).FirstOrDefault().Percent > 0)
                {
                    Result.ElementsMC.Add(q13.Where(w => w.ReportNo.ToString() == Label).Select(s => s.Percent).FirstOrDefault());
                }
                else if (q13 != null && q13.Count() > 0)
                {
                    var cLable = MyType.CInt(Label);
                    var MaxReportNo = q13.Max(x => x.ReportNo);
                    dataplan = q13.Where(w => w.ReportNo < cLable && MaxReportNo > cLable && w.Percent > 0).OrderByDescending(o => o.ReportNo).FirstOrDefault();
                    if (dataplan != null)
                    {
                        Result.ElementsMC.Add(dataplan.Percent);
                    }
                    else if (cLable < MaxReportNo)
                    {
                        Result.ElementsMC.Add(0);
                    }
                }
            }
            // Union keeps the distinct values of all four series. MaxData is set to their largest
            // value and is left unset when every series is empty.
            var AllList = Result.ElementsPlan.Union(Result.ElementsContractor).Union(Result.ElementsExecutor).Union(Result.ElementsMC);
           if(AllList.Count() > 0)
            {
                Result.MaxData = MyType.CInt(AllList.Max());
            }    
            return Result;
        }
    }
}
