/*
 * Reads and writes weekly progress reports through one shared PMISDBContext, tying each report to
 * its project and to the reporting-period rows in ProjectReports. Most reads find the project by
 * GUID through a join on Projects and then project the rows into grid, combo or summary view
 * models. The two grid queries return IQueryable, so they run only when the caller enumerates
 * them, and the context must still be alive at that point. GenerateNewReport creates a report for
 * a period that has already started and sets that period's isGenerated flag, which drops the
 * period from the not-yet-created grid list. Other methods compute a portfolio progress ratio, a
 * user's time window for a report and per-component completion flags, and remove report files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Domain.Entities.WeeklyReport;
using PMIS.Infrastructure;


namespace PMIS.Domain.Repository.WeeklyReport
{
    /// <summary>
    /// Every method works on the single context held below. The methods that call SaveChanges
    /// therefore also commit any other pending changes already tracked by that same context.
    /// </summary>
    public class RepositoryWeeklyReport : IRepositoryWeeklyReport
    {
        /// <summary>
        /// Supplied by the caller and never disposed here. Its lifetime decides how long the
        /// IQueryable results of the grid methods stay usable.
        /// </summary>
        protected readonly PMISDBContext Context;

        public RepositoryWeeklyReport(PMISDBContext context)
        {
            Context = context;
        }

        /// <summary>
        /// Returns null when no weekly report has this GUID.
        /// </summary>
        public Entities.WeeklyReport.WeeklyReport GetByGUID(Guid GUID)
        {
            return Context.WeeklyReports.Where(w => w.GUID == GUID).FirstOrDefault();
        }

        /// <summary>
        /// Weekly reports store only the numeric ProjectID, so the join to Projects is what allows
        /// matching on the project's GUID. Returns null if nothing matches, and an arbitrary one of
        /// several matches if duplicates exist.
        /// </summary>
        public Entities.WeeklyReport.WeeklyReport GetByProjectGUIDWeekNO(Guid ProjectGUID, int WeekNO)
        {
            return Context.WeeklyReports
                .Join(Context.Projects, WeeklyReport=>WeeklyReport.ProjectID,Project=> Project.ID, (WeeklyReport,Project)=>new {WeeklyReport , Project})
                .Where(h=> h.Project.GUID == ProjectGUID && h.WeeklyReport.WeekNo == WeekNO)
                .Select(h=> h.WeeklyReport)
                .FirstOrDefault();
        }

        /// <summary>
        /// The project's report with the highest WeekNo, or null if it has none. For example, with
        /// weeks 3, 7 and 5 stored, week 7 is returned.
        /// </summary>
        public Entities.WeeklyReport.WeeklyReport GetLastReport(Guid ProjectGUID)
        {
            return Context.WeeklyReports
                .Join(Context.Projects, WeeklyReport => WeeklyReport.ProjectID, Project => Project.ID, (WeeklyReport, Project) => new { WeeklyReport, Project })
                .Where(h => h.Project.GUID == ProjectGUID)
                .Select(h => h.WeeklyReport)
                .OrderByDescending(o => o.WeekNo)
                .FirstOrDefault();
        }

        /// <summary>
        /// Only the GUID is filled in on each view model. The list has no defined order and is
        /// empty when the project is unknown.
        /// </summary>
        public List<PMIS.Infrastructure.ViewModels.WeeklyReport.WeeklyReport> GetAllByProjectGUID( Guid ProjectGUID)
        {
            return Context.WeeklyReports
                .Join(Context.Projects, WeeklyReport => WeeklyReport.ProjectID, Project => Project.ID, (WeeklyReport, Project) => new { WeeklyReport, Project })
                .Where(h => h.Project.GUID == ProjectGUID)
                .Select(h => new Infrastructure.ViewModels.WeeklyReport.WeeklyReport()
                {
                   GUID = h.WeeklyReport.GUID
                })
                .ToList();
        }

        /// <summary>
        /// Newest week first. ProjectReplanGUID falls through three sources in order. First comes
        /// the replan of the first linked period that has one. Next comes the active replan of the
        /// project with the highest WpBaselineNo. Last comes the empty Guid. The casts to Guid? let
        /// each subquery yield null instead of a default value, so the ?? chain can reach the next
        /// source.
        /// </summary>
        public List<PMIS.Infrastructure.ViewModels.WeeklyReport.WeeklyReportForCombo> GetAllByProjectGUIDForCombo(Guid ProjectGUID)
        {
            return Context.WeeklyReports
                .Join(Context.Projects, WeeklyReport => WeeklyReport.ProjectID, Project => Project.ID, (WeeklyReport, Project) => new { WeeklyReport, Project })
                .Where(h => h.Project.GUID == ProjectGUID)
                .OrderByDescending(o => o.WeeklyReport.WeekNo)
                .Select(h => new PMIS.Infrastructure.ViewModels.WeeklyReport.WeeklyReportForCombo()
                {
                    GUID = h.WeeklyReport.GUID,
                    ProjectReplanGUID = h.WeeklyReport.ProjectReports.Where(w => w.ProjectReplanID != null).Select(s => (Guid?)s.ProjectReplan.GUID).FirstOrDefault()
                                        ?? Context.ProjectReplans.Where(w => w.ProjectID == h.Project.ID && w.isActive == true).OrderByDescending(o => o.WpBaselineNo).Select(s => (Guid?)s.GUID).FirstOrDefault()
                                        ?? Guid.Empty,
                    Name = h.WeeklyReport.WeekNo,
                    WeeklyReportDate = h.WeeklyReport.ReportShamsiDate
                })
                .ToList();
        }

        /// <summary>
        /// The inner join on ProjectReports keeps only weekly reports that some period row points
        /// to via WeeklyReportID. A report referenced by two period rows would appear twice. Each
        /// percentage is read with a correlated subquery for the same project and week number, with
        /// WorkPackageTypeID null, and defaults to 0 when no row exists. WBS rows use isWBS true
        /// and WP rows use isWBS false. Actual values come from UserTypeVersion 1. Plan values take
        /// the row with the highest wpBaselineNo. ApprovedShamsiDate prefers the executor's date,
        /// then the manager's, then an empty string. ReportExist is always true here.
        /// </summary>
        public IQueryable<PMIS.Infrastructure.ViewModels.WeeklyReport.WeeklyReportForGrid> GetAllByProjectGUIDForGrid(Guid ProjectGUID)
        {
            return Context.WeeklyReports
                .Join(Context.Projects, WeeklyReport => WeeklyReport.ProjectID, Project => Project.ID, (WeeklyReport, Project) => new { WeeklyReport, Project })
                .Join(Context.ProjectReports, h => (int?)h.WeeklyReport.ID, ProjectReport => ProjectReport.WeeklyReportID, (h, ProjectReport) => new { h.WeeklyReport, h.Project, ProjectReport })
                .Where(h => h.Project.GUID == ProjectGUID)
                .Select(h => new PMIS.Infrastructure.ViewModels.WeeklyReport.WeeklyReportForGrid()
                {
                     GUID = h.WeeklyReport.GUID
                    ,WeekNo = h.WeeklyReport.WeekNo
                    ,WeeklyReportNo = h.WeeklyReport.WeeklyReportNo
                    ,ReportShamsiDate = h.WeeklyReport.ReportShamsiDate
                    ,CreateDate = h.WeeklyReport.CreateDate
                    ,WBSActualProgressPercent = Context.ProjectPeriodActualProgress.Where(w => w.ProjectID == h.Project.ID && w.ReportNo == h.WeeklyReport.WeekNo && w.WorkPackageTypeID == null && w.WorkPackageID == null && w.isWBS == true && w.UserTypeVersion == 1).Select(s => (decimal?)s.ActualPercent).FirstOrDefault() ?? 0
                    ,WBSPlanProgressPercent = Context.ProjectPeriodPlanProgress.Where(w => w.ProjectID == h.Project.ID && w.ReportNo == h.WeeklyReport.WeekNo && w.WorkPackageTypeID == null && w.isWBS == true).OrderByDescending(o => o.wpBaselineNo).Select(s => (decimal?)s.PlanPercent).FirstOrDefault() ?? 0
                    ,WPActualProgressPercent = Context.ProjectPeriodActualProgress.Where(w => w.ProjectID == h.Project.ID && w.ReportNo == h.WeeklyReport.WeekNo && w.WorkPackageTypeID == null && w.WorkPackageID == null && w.isWBS == false && w.UserTypeVersion == 1).Select(s => (decimal?)s.ActualPercent).FirstOrDefault() ?? 0
                    ,WPPlanProgressPercent = Context.ProjectPeriodPlanProgress.Where(w => w.ProjectID == h.Project.ID && w.ReportNo == h.WeeklyReport.WeekNo && w.WorkPackageTypeID == null && w.isWBS == false).OrderByDescending(o => o.wpBaselineNo).Select(s => (decimal?)s.PlanPercent).FirstOrDefault() ?? 0
                    ,ReportExist = true
                    ,ReportStartShamsiDate = h.ProjectReport.ReportStartShamsiDate
                    ,ReportEndShamsiDate = h.ProjectReport.ReportEndShamsiDate
                    ,ApprovedShamsiDate = h.WeeklyReport.ExecutorApproveDate ?? h.WeeklyReport.ManagerApproveDate ?? ""
                })
                .OrderByDescending(o=>o.WeekNo);
        }

        /// <summary>
        /// Fills the same row type as the grid query above, but builds rows from period rows that
        /// have no generated report yet, with ReportExist false. Zero percentages and empty dates
        /// stand in for the report's values.
        /// </summary>
        public IQueryable<PMIS.Infrastructure.ViewModels.WeeklyReport.WeeklyReportForGrid> GetAllNotExistByProjectGUIDForGrid(Guid ProjectGUID)
        {
            // Read once, so every row in the query is compared against the same moment.
            var Today = DateTime.Now;
            // The date test keeps periods that are running now or have already ended, which
            // excludes periods still in the future. WeeklyReportNo is composed exactly as
            // GenerateNewReport composes it. For example, project code P1 and period 7 give
            // P1-WR-007, while period 1234 gives P1-WR-1234 because PadLeft never truncates.
            return Context.ProjectReports
                .Join(Context.Projects, ProjectReport => ProjectReport.ProjectID, Project => Project.ID, (ProjectReport, Project) => new { ProjectReport, Project })
                .Where(h => h.Project.GUID == ProjectGUID && (( h.ProjectReport.ReportStartDate <= Today && Today <= h.ProjectReport.ReportEndDate) || Today >= h.ProjectReport.ReportEndDate) && !h.ProjectReport.isGenerated)
                .Select(h => new PMIS.Infrastructure.ViewModels.WeeklyReport.WeeklyReportForGrid()
                {
                     GUID = new Guid()
                    ,WeekNo = h.ProjectReport.ReportNO
                    ,WeeklyReportNo = h.Project.ProjectCode + "-WR-" + h.ProjectReport.ReportNO.ToString().PadLeft(3,'0')
                    ,ReportShamsiDate = ""
                    ,CreateDate = ""
                    ,WBSActualProgressPercent = 0
                    ,WBSPlanProgressPercent = 0
                    ,WPActualProgressPercent = 0
                    ,WPPlanProgressPercent = 0
                    ,ReportExist = false
                    ,ReportStartShamsiDate = h.ProjectReport.ReportStartShamsiDate
                    ,ReportEndShamsiDate = h.ProjectReport.ReportEndShamsiDate
                    ,ApprovedShamsiDate = ""
                })
                .OrderByDescending(o=>o.WeekNo);
        }

        /// <summary>
        /// Result codes are 0 for success, 1 for unknown user or project, 2 for a missing or
        /// not-yet-started period, and 3 for an already existing report. Each failure returns
        /// before anything is written.
        /// </summary>
        public PMIS.Infrastructure.ViewModels.ErrorMessage GenerateNewReport(Guid ProjectGUID, Guid UserGUID, int WeekNo)
        {
            var Result = new PMIS.Infrastructure.ViewModels.ErrorMessage();
            // Taken once and used both for the start-date check and for CreateDate.
            var Today = DateTime.Now;
            // The user is looked up only to confirm it exists. Nothing about the user is stored on
            // the new report.
            var _User = Context.Users.Where(w => w.GUID == UserGUID).FirstOrDefault();
            var _Project = Context.Projects.Where(w => w.GUID == ProjectGUID).FirstOrDefault();
            if (_User == null || _Project == null)
            {
                Result.Code = 1;
                Result.Message = "پروژه یا کاربر یافت نشد";
                return Result;
            }

            // The period is matched by its ReportNO, so WeekNo must be an existing period number
            // for this project.
            var _ProjectReport = Context.ProjectReports.Where(w => w.ProjectID == _Project.ID && w.ReportNO == WeekNo).FirstOrDefault();
            // A period whose ReportStartDate is later than now is rejected. Periods that have
            // already ended are still accepted.
            if (_ProjectReport == null || _ProjectReport.ReportStartDate > Today)
            {
                Result.Code = 2;
                Result.Message = "دوره گزارش با شماره " + WeekNo.ToString() + " وجود ندارد یا هنوز آغاز نشده است";
                return Result;
            }

            // Three separate signals count as a duplicate: the period's flag, the period's link to
            // a report, and any stored report with the same project and week. Any one of them is
            // enough to refuse.
            if (_ProjectReport.isGenerated || _ProjectReport.WeeklyReportID != null || Context.WeeklyReports.Where(w => w.ProjectID == _Project.ID && w.WeekNo == WeekNo).Count() > 0)
            {
                Result.Code = 3;
                Result.Message = "گزارش دوره با شماره " + WeekNo.ToString() + " قبلا ایجاد شده است";
                return Result;
            }

            // The report's date fields are copied from the period's effective report date, and
            // CreateDate is the current time converted by MyType.CPersian.
            var _WeeklyReport = new Entities.WeeklyReport.WeeklyReport()
            {
                GUID = Guid.NewGuid(),
                ProjectID = _Project.ID,
                WeekNo = WeekNo,
                WeeklyReportNo = _Project.ProjectCode + "-WR-" + WeekNo.ToString().PadLeft(3, '0'),
                ReportDate = _ProjectReport.EffectiveReportDate,
                ReportShamsiDate = _ProjectReport.EffectiveReportShamsiDate,
                CreateDate = MyType.CPersian(Today)
            };
            Context.WeeklyReports.Add(_WeeklyReport);
            // Linking the period to the new report and setting isGenerated happen before the
            // single SaveChanges. The report and the period update are therefore persisted
            // together by one call.
            _ProjectReport.WeeklyReport = _WeeklyReport;
            _ProjectReport.isGenerated = true;
            Context.SaveChanges();

            Result.Code = 0;
            Result.Message = "گزارش دوره با شماره " + WeekNo.ToString() + " با موفقیت ایجاد شد";
            return Result;
        }

        /// <summary>
        /// Returns one summary per visible project in the portfolio, ordered by ProjectSubject.
        /// Projects with no period on the given effective date still appear, with null report
        /// fields. An unknown user gets an empty list.
        /// </summary>
        public List<PMIS.Infrastructure.ViewModels.WeeklyReport.WeeklyReportSummery> GetAllWeeklyReportSummery(Guid UserGUID, int ProjectPortfolioID, string EffectiveShamsiDate)
        {
            var _User = Context.Users.Where(w => w.GUID == UserGUID).FirstOrDefault();
            if (_User == null)
                return new List<PMIS.Infrastructure.ViewModels.WeeklyReport.WeeklyReportSummery>();
            // Users of the Admin type, or with type ID 2, see every project in the portfolio.
            // Everyone else sees only projects linked to them in UserProjects.
            bool AllProjects = _User.UserTypeID == (int)CommonPMIS.UserTypeEnum.Admin || _User.UserTypeID == 2;

            var _Projects = Context.Projects
                .Where(w => w.ProjectPortfolioID == ProjectPortfolioID && (AllProjects || Context.UserProjects.Where(x => x.UserID == _User.ID && x.ProjectID == w.ID).Count() > 0))
                .OrderBy(o => o.ProjectSubject)
                .Select(s => new { s.ID, s.GUID, s.ProjectSubject })
                .ToList();
            var ProjectIDs = _Projects.Select(s => s.ID).ToList();

            // The WeeklyReport columns are reached through the period's navigation, so for a
            // period without a generated report they come back null in this projection.
            var _ProjectReports = Context.ProjectReports
                .Where(w => ProjectIDs.Contains(w.ProjectID) && w.EffectiveReportShamsiDate == EffectiveShamsiDate)
                .Select(s => new
                {
                    s.ProjectID,
                    s.ReportNO,
                    s.EffectiveReportShamsiDate,
                    s.WeeklyReportID,
                    ReportShamsiDate = s.WeeklyReport.ReportShamsiDate,
                    WeeklyReportNo = s.WeeklyReport.WeeklyReportNo,
                    ExecutorApproved = s.WeeklyReport.ExecutorApproved,
                    ContractorApproved = s.WeeklyReport.ContractorApproved,
                    MCApproved = s.WeeklyReport.MCApproved,
                    ManagerApproved = s.WeeklyReport.ManagerApproved
                })
                .ToList();

            // Matching runs in memory on the two loaded lists. If a project has several periods
            // with the same effective date, only the first one loaded is used.
            return _Projects.Select(s =>
            {
                var _ProjectReport = _ProjectReports.Where(w => w.ProjectID == s.ID).FirstOrDefault();
                return new PMIS.Infrastructure.ViewModels.WeeklyReport.WeeklyReportSummery()
                {
                    ProjectGUID = s.GUID.Value,
                    ProjectName = s.ProjectSubject,
                    ReportShamsiDate = _ProjectReport == null ? null : (_ProjectReport.ReportShamsiDate ?? _ProjectReport.EffectiveReportShamsiDate),
                    WeekNO = _ProjectReport == null ? null : (int?)_ProjectReport.ReportNO,
                    WeeklyReportNO = _ProjectReport?.WeeklyReportNo,
                    ExecutorApproved = _ProjectReport?.ExecutorApproved,
                    ContractorApproved = _ProjectReport?.ContractorApproved,
                    MCApproved = _ProjectReport?.MCApproved,
                    ManagerApproved = _ProjectReport?.ManagerApproved
                };
            }).ToList();
        }

        /// <summary>
        /// Returns the sum of actual WP percentages divided by the sum of planned WP percentages
        /// over the visible projects' periods on the given effective date, rounded to two decimals.
        /// Visibility follows the same user-type rule as the summary method. An unknown user gives
        /// 0.
        /// </summary>
        public decimal GetSPIValue(int ProjectPortfolioID, Guid UserGUID, string EffectiveShamsiDate)
        {
            var _User = Context.Users.Where(w => w.GUID == UserGUID).FirstOrDefault();
            if (_User == null)
                return 0;
            bool AllProjects = _User.UserTypeID == (int)CommonPMIS.UserTypeEnum.Admin || _User.UserTypeID == 2;

            var _ProjectReports = Context.ProjectReports
                .Join(Context.Projects, ProjectReport => ProjectReport.ProjectID, Project => Project.ID, (ProjectReport, Project) => new { ProjectReport, Project })
                .Where(h => h.Project.ProjectPortfolioID == ProjectPortfolioID && h.ProjectReport.EffectiveReportShamsiDate == EffectiveShamsiDate
                    && (AllProjects || Context.UserProjects.Where(x => x.UserID == _User.ID && x.ProjectID == h.Project.ID).Count() > 0))
                .Select(h => new { h.ProjectReport.ProjectID, h.ProjectReport.ReportNO })
                .ToList();

            decimal SumPlan = 0;
            decimal SumActual = 0;
            // One plan query and one actual query run per period inside this loop, so the number
            // of database round trips grows with the number of periods.
            foreach (var _ProjectReport in _ProjectReports)
            {
                // Same filters as the WP plan column of the grid: isWBS false and the highest
                // wpBaselineNo.
                decimal? Plan = Context.ProjectPeriodPlanProgress
                    .Where(w => w.ProjectID == _ProjectReport.ProjectID && w.ReportNo == _ProjectReport.ReportNO && w.WorkPackageTypeID == null && w.isWBS == false)
                    .OrderByDescending(o => o.wpBaselineNo)
                    .Select(s => (decimal?)s.PlanPercent)
                    .FirstOrDefault();
                decimal? Actual = Context.ProjectPeriodActualProgress
                    .Where(w => w.ProjectID == _ProjectReport.ProjectID && w.ReportNo == _ProjectReport.ReportNO && w.WorkPackageTypeID == null && w.WorkPackageID == null && w.isWBS == false && w.UserTypeVersion == 1)
                    .Select(s => (decimal?)s.ActualPercent)
                    .FirstOrDefault();
                // A period counts only when both values exist, so a plan with no matching actual
                // does not lower the ratio.
                if (Plan == null || Actual == null)
                    continue;
                SumPlan += Plan.Value;
                SumActual += Actual.Value;
            }

            // Avoids dividing by zero when nothing qualified or all plans were 0.
            if (SumPlan == 0)
                return 0;
            // For example, plans of 40 and 60 with actuals of 30 and 50 give 80 / 100 = 0.80.
            return Math.Round(SumActual / SumPlan, 2);
        }

        /// <summary>
        /// Removes every WeeklyFiles row for this report and version, and deletes from disk the
        /// path of the first such row. The result is always true. Problems surface as exceptions
        /// instead.
        /// </summary>
        public bool RemoveAllWeeklyReportFile(int WeeklyReportID, int Version)
        {
            // The path is read before the rows are removed, because it cannot be queried once
            // SaveChanges has run.
            var FilePath = Context.WeeklyFiles.Where(w => w.WeeklyReportID == WeeklyReportID && w.FileVersion==Version).Select(s => s.FilePath).FirstOrDefault();
            Context.WeeklyFiles.RemoveRange(Context.WeeklyFiles.Where(w => w.WeeklyReportID == WeeklyReportID && w.FileVersion == Version));
            // The database change is saved before the disk delete. If File.Delete then throws, the
            // rows are already gone.
            Context.SaveChanges();

            if(FilePath != null && FilePath.Length > 0)
            {
                // File.Delete does not throw when the file is already absent.
                System.IO.File.Delete(FilePath);
            }
            return true;
        }

        /// <summary>
        /// Computes how long until the user's schedule window for this report opens and closes. The
        /// window is the report's first period start date shifted by the schedule's day offsets and
        /// times of day.
        /// </summary>
        public PMIS.Infrastructure.ViewModels.WeeklyReport.TimeToEnd GetTimeToEnd(Guid WeeklyReportGUID, Guid UserGUID)
        {
            var Result = new PMIS.Infrastructure.ViewModels.WeeklyReport.TimeToEnd();
            DateTime Time = DateTime.Now;
            var _WeeklyReport = Context.WeeklyReports.Where(w => w.GUID == WeeklyReportGUID).FirstOrDefault();
            var _User = Context.Users.Where(w => w.GUID == UserGUID).FirstOrDefault();

            // Users whose UserTypeID is 1 skip the schedule lookup and always get fixed values: 0
            // to start and 1 day to end.
            if (_User.UserTypeID == 1)
            {
                Result.DayToStart = 0;
                Result.MinToStart = 0;

                Result.DayToEnd = 1;
                Result.MinToEnd = 0;
                return Result;
            }

            var _Project = _WeeklyReport.Project;
            // Only the first linked period is used. Its ReportStartDate anchors both window edges.
            var _ProjectReport = _WeeklyReport.ProjectReports.FirstOrDefault();

            // The schedule row is selected by project, by the project's report period type and by
            // the user's type. For example, a period starting at midnight with StartDay 2 and
            // StartTime 08:00 opens two days later at 08:00.
            var _Schedule = Context.ProjectUserTypeSchedules.Where(w => w.ProjectID == _WeeklyReport.ProjectID && w.ReportPeriodTypeID == _Project.ReportPeriodTypeID && w.UserTypeID == _User.UserTypeID)
                .Select(s => new
                {
                    s.UserTypeID,
                    StartDay = _ProjectReport.ReportStartDate.AddDays((double)s.StartDay).Add(s.StartTime),
                    EndDay = _ProjectReport.ReportStartDate.AddDays((double)s.EndDay).Add(s.EndTime),
                    s.FinalApproved,
                    s.FlowLevel,
                    Version = s.UserType.Version
                })
                .FirstOrDefault();

            // Without a schedule, only the start fields are set. The end fields keep whatever
            // default the TimeToEnd view model has.
            if(_Schedule == null)
            {
                Result.DayToStart = 0;
                Result.MinToStart = 0;
                return Result;
            }
            // When the window has already opened, this block is skipped and the start fields keep
            // their defaults. The same holds for the end block below.
            if(_Schedule.StartDay > Time)
            {
                var TotalMin = _Schedule.StartDay.Subtract(Time).TotalMinutes;
                Result.DayToStart = MyType.CInt(TotalMin / 60 / 24);
                // The whole days are subtracted from the total minutes and the remainder is
                // multiplied by 60. For example, 3000 minutes with DayToStart converted to 2 gives
                // (3000 - 2880) * 60 = 7200.
                Result.MinToStart = (MyType.CInt(TotalMin) - MyType.CInt(Result.DayToStart * 60 * 24)) * 60;
            }

            if (_Schedule.EndDay > Time)
            {
                var TotalMin = _Schedule.EndDay.Subtract(Time).TotalMinutes;
                Result.DayToEnd = MyType.CInt(TotalMin / 60 / 24);
                Result.MinToEnd = (MyType.CInt(TotalMin) - MyType.CInt(Result.DayToEnd * 60 * 24)) * 60;
            }

            return Result;
            
        }


        /// <summary>
        /// Returns 21 completion flags, one for each of seven components at versions 0, 1 and 2, in
        /// that version order. A flag is true when at least one matching row exists. The result is
        /// null when the report or its linked period is missing.
        /// </summary>
        public List<PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete> GetComponentCompletedStatusByWeeklyReportGUID(Guid GUID)
        {
            var WeeklyReport = Context.WeeklyReports.Where(x => x.GUID == GUID).FirstOrDefault();
            if (WeeklyReport == null)
                return null;

            // Despite its name, this variable holds the whole period row. Its ID keys the
            // solution, image and well checks, while the work package and milestone checks use the
            // weekly report's own ID.
            var ProjectReportID = Context.ProjectReports.Where(x => x.WeeklyReportID == WeeklyReport.ID).FirstOrDefault();
            if (ProjectReportID == null)
                return null;

            var Result = new List<PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete>();

            // Planned Update Progress
            var Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "پیشرفت بسته های کاری";
            Ris.Version = 0;
            // The version is matched against a different field in each source table: WrWpVersion,
            // MilestoneVersion, the recording user's UserType.Version, or UserTypeVersion.
            Ris.Completed = Context.WR_WorkPackages.Where(x => x.WeeklyReportID == WeeklyReport.ID && x.WrWpVersion == 0 && x.WorkPackage.WorkPackageType.IsWbs == true).Count() > 0;
            Result.Add(Ris);

            // Planned WBS Progress
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "پیشرفت براساس WBS";
            Ris.Version = 0;
            Ris.Completed = Context.WR_WorkPackages.Where(x => x.WeeklyReportID == WeeklyReport.ID && x.WrWpVersion == 0 && x.WorkPackage.WorkPackageType.IsWbs == false).Count() > 0;
            Result.Add(Ris);

            // Planned Milestone Progress
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "مایلستونهای کلیدی";
            Ris.Version = 0;
            Ris.Completed = Context.WR_ProjectMilestones.Where(x => x.WeeklyReportID == WeeklyReport.ID  && x.MilestoneVersion == 0).Count() > 0;
            Result.Add(Ris);

            // Planned Solution Progress
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "فعالیت در راهکارها";
            Ris.Version = 0;
            // Ties activity to a version through the user who recorded it, not through a version
            // column on the history row.
            Ris.Completed = Context.SolutionHistories.Where(x => x.ProjectReportID == ProjectReportID.ID  && x.User.UserType.Version == 0).Count() > 0;
            Result.Add(Ris);

            // Planned Photo gallery
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "گالری تصاویر";
            Ris.Version = 0;
            Ris.Completed = Context.ProjectProgressImagess.Where(x => x.ProjectReportID == ProjectReportID.ID  && x.User.UserType.Version == 0).Count() > 0;
            Result.Add(Ris);

            // Planned Well Progress
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "پیشرفت حفاری";
            Ris.Version = 0;
            // Unlike the solution and image checks, the well tables carry their own
            // UserTypeVersion column.
            Ris.Completed = Context.WellDrillProgresses.Where(x => x.ProjectReportID == ProjectReportID.ID  && x.UserTypeVersion == 0).Count() > 0;
            Result.Add(Ris);

            // Planned Well Milestone Progress
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "مایلستونهای حفاری";
            Ris.Version = 0;
            Ris.Completed = Context.WellMilestoneProgresses.Where(x => x.ProjectReportID == ProjectReportID.ID  && x.UserTypeVersion == 0).Count() > 0;
            Result.Add(Ris);


            // Actual Update Progress
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "پیشرفت بسته های کاری";
            Ris.Version = 1;
            Ris.Completed = Context.WR_WorkPackages.Where(x => x.WeeklyReportID == WeeklyReport.ID && x.WrWpVersion == 1 && x.WorkPackage.WorkPackageType.IsWbs == true).Count() > 0;
            Result.Add(Ris);

            // Actual WBS Progress
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "پیشرفت براساس WBS";
            Ris.Version = 1;
            Ris.Completed = Context.WR_WorkPackages.Where(x => x.WeeklyReportID == WeeklyReport.ID && x.WrWpVersion == 1 && x.WorkPackage.WorkPackageType.IsWbs == false).Count() > 0;
            Result.Add(Ris);

            // Actual Milestone Progress
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "مایلستونهای کلیدی";
            Ris.Version = 1;
            Ris.Completed = Context.WR_ProjectMilestones.Where(x => x.WeeklyReportID == WeeklyReport.ID  && x.MilestoneVersion == 1).Count() > 0;
            Result.Add(Ris);

            // Actual Solution Progress
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "فعالیت در راهکارها";
            Ris.Version = 1;
            Ris.Completed = Context.SolutionHistories.Where(x => x.ProjectReportID == ProjectReportID.ID  && x.User.UserType.Version == 1).Count() > 0;
            Result.Add(Ris);

            // Actual Photo gallery
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "گالری تصاویر";
            Ris.Version = 1;
            Ris.Completed = Context.ProjectProgressImagess.Where(x => x.ProjectReportID == ProjectReportID.ID  && x.User.UserType.Version == 1).Count() > 0;
            Result.Add(Ris);

            // Actual Well Progress
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "پیشرفت حفاری";
            Ris.Version = 1;
            Ris.Completed = Context.WellDrillProgresses.Where(x => x.ProjectReportID == ProjectReportID.ID  && x.UserTypeVersion == 1).Count() > 0;
            Result.Add(Ris);

            // Actual Well Milestone Progress
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "مایلستونهای حفاری";
            Ris.Version = 1;
            Ris.Completed = Context.WellMilestoneProgresses.Where(x => x.ProjectReportID == ProjectReportID.ID  && x.UserTypeVersion == 1).Count() > 0;
            Result.Add(Ris);



            // Complete Update Progress
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "پیشرفت بسته های کاری";
            Ris.Version = 2;
            Ris.Completed = Context.WR_WorkPackages.Where(x => x.WeeklyReportID == WeeklyReport.ID && x.WrWpVersion == 2 && x.WorkPackage.WorkPackageType.IsWbs == true).Count() > 0;
            Result.Add(Ris);

            // Complete WBS Progress
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "پیشرفت براساس WBS";
            Ris.Version = 2;
            Ris.Completed = Context.WR_WorkPackages.Where(x => x.WeeklyReportID == WeeklyReport.ID && x.WrWpVersion == 2 && x.WorkPackage.WorkPackageType.IsWbs == false).Count() > 0;
            Result.Add(Ris);

            // Complete Milestone Progress
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "مایلستونهای کلیدی";
            Ris.Version = 2;
            Ris.Completed = Context.WR_ProjectMilestones.Where(x => x.WeeklyReportID == WeeklyReport.ID && x.MilestoneVersion == 2).Count() > 0;
            Result.Add(Ris);

            // Complete Solution Progress
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "فعالیت در راهکارها";
            Ris.Version = 2;
            Ris.Completed = Context.SolutionHistories.Where(x => x.ProjectReportID == ProjectReportID.ID && x.User.UserType.Version == 2).Count() > 0;
            Result.Add(Ris);

            // Complete Photo gallery
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "گالری تصاویر";
            Ris.Version = 2;
            Ris.Completed = Context.ProjectProgressImagess.Where(x => x.ProjectReportID == ProjectReportID.ID && x.User.UserType.Version == 2).Count() > 0;
            Result.Add(Ris);

            // Complete Well Progress
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "پیشرفت حفاری";
            Ris.Version = 2;
            Ris.Completed = Context.WellDrillProgresses.Where(x => x.ProjectReportID == ProjectReportID.ID && x.UserTypeVersion == 2).Count() > 0;
            Result.Add(Ris);

            // Complete Well Milestone Progress
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "مایلستونهای حفاری";
            Ris.Version = 2;
            Ris.Completed = Context.WellMilestoneProgresses.Where(x => x.ProjectReportID == ProjectReportID.ID && x.UserTypeVersion == 2).Count() > 0;
            Result.Add(Ris);


            // The list is built in a fixed order. Callers can rely on positions only as long as
            // this sequence is kept.
            return Result;
        }
    }
}
