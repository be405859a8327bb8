/*
 * Reads and writes per-week progress rows for a project's work packages, where each row is tagged
 * with a version number taken from a user type, so separate parties can keep parallel copies of
 * the same week. The read methods combine active work packages, baseline plan progress and the
 * latest stored rows into grid, export and summary models. The save method turns incoming grid
 * rows into actual or forecast values, records a section comment, runs the time-behind
 * recalculations and commits once. All methods share one injected database context. Other
 * repositories are built over that same context, so their tracked changes are committed by the
 * single SaveChanges call in SaveData. FillDataForExecutor only adds rows to the context and
 * relies on the caller to save them.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using PMIS.Domain.Entities.WeeklyReport;
using PMIS.Domain.Entities.ProjectInfo;
using Microsoft.EntityFrameworkCore;
using PMIS.Infrastructure.ViewModels;
using PMIS.Domain.Repository.DataWarehouse;
using PMIS.Domain.Repository.Athuntication.User;
using PMIS.Domain.Entities.Athuntication;
using PMIS.Infrastructure.ViewModels.WeeklyReport;
using Microsoft.AspNetCore.Http;


namespace PMIS.Domain.Repository.WR_WorkPackage
{
    using WR_WorkPackage = PMIS.Domain.Entities.WeeklyReport.WR_WorkPackage;
    using WeeklyReport = PMIS.Domain.Entities.WeeklyReport.WeeklyReport;

    /// <summary>
    /// Every query and change goes through the one Context. The helper repositories created inside
    /// the methods reuse it instead of opening their own.
    /// </summary>
    public class RepositoryWR_WorkPackage : IRepositoryWR_WorkPackage
    {
        /// <summary>
        /// This context is passed to RepositoryProject, RepositoryUser and
        /// RepositoryProjectPeriodActualProgress. Their tracked changes are therefore committed by
        /// the same SaveChanges call.
        /// </summary>
        protected readonly PMISDBContext Context;
        /// <summary>
        /// The accessor is only passed on to RepositoryUser in SaveData.
        /// </summary>
        private IHttpContextAccessor _httpContextAccessor;

        public RepositoryWR_WorkPackage(PMISDBContext context, IHttpContextAccessor httpContextAccessor)
        {
            Context = context;
            _httpContextAccessor = httpContextAccessor;

        }

        /// <summary>
        /// Copies an existing version's rows into version 1 of the given report for either WBS or
        /// non-WBS packages. It returns code 10 if the final-approved version already has rows and
        /// code 11 if no version has any. When PastPeriod is true, it takes the rows from the
        /// previous week's report of the same project. New rows are only added to the tracked
        /// collection, so nothing is written until the context is saved.
        /// </summary>
        public ErrorMessage FillDataForExecutor(Guid ProjectGUID, Guid WeeklyReportGUID, bool isWBS, bool PastPeriod = false)
        {
            Project Project = Context.Projects.Where(w => w.GUID == ProjectGUID).FirstOrDefault();
            // Schedule entries for the project's current report period type are joined to user
            // types to obtain each version. They are sorted by FlowLevel descending, so the loop
            // below tries the highest flow level first.
            var ProjectUserTypeSchedule = Context.ProjectUserTypeSchedules.Join(Context.UserTypes, ProjectUserTypeSchedule => ProjectUserTypeSchedule.UserTypeID, UserType => UserType.ID, (ProjectUserTypeSchedule, UserType) => new { ProjectUserTypeSchedule, UserType }).Where(h => h.ProjectUserTypeSchedule.ProjectID == Project.ID && h.ProjectUserTypeSchedule.ReportPeriodTypeID == Project.ReportPeriodTypeID).Select(h => new { h.ProjectUserTypeSchedule.FinalApproved, h.UserType.Version, h.ProjectUserTypeSchedule.UserTypeID, h.ProjectUserTypeSchedule.FlowLevel }).OrderByDescending(o => o.FlowLevel).ToList();
            // The version of the schedule entry flagged FinalApproved. The check below uses it to
            // detect whether copying is still needed.
            Nullable<int> FinalApprovedVersion = ProjectUserTypeSchedule.Where(w => w.FinalApproved == true).FirstOrDefault().Version;
            WeeklyReport Entity = Context.WeeklyReports.Where(w => w.GUID == WeeklyReportGUID).FirstOrDefault();
            // Only rows whose work package has a type with the requested IsWbs flag are counted.
            // Rows with no work package or no type never match.
            if (Entity.WR_WorkPackages.Where(w => w.WrWpVersion == FinalApprovedVersion && w.WorkPackage != null && w.WorkPackage.WorkPackageType != null && w.WorkPackage.WorkPackageType.IsWbs == isWBS).Count() > 0)
            {
                return new ErrorMessage() { Code = 10, Message = "اطلاعات مجری وجود دارد" };
            }
            // it was for choose last week information
            if (Entity != null)
            {
                if (PastPeriod == true)
                {
                    // The previous week is the current week number minus one. For example, week 5
                    // reads week 4. For week 1 the result 0 is raised to 1, which selects week 1
                    // of the same project again.
                    var _LastWeekNoThisPeriod = Entity.WeekNo - 1;
                    if (_LastWeekNoThisPeriod <= 0)
                    {
                        _LastWeekNoThisPeriod = 1;
                    }
                    var _ProjectThisPeriod = Entity.ProjectID;
                    // From here on, Entity may be the previous week's report and no longer the one
                    // being filled. That is why the target report is loaded again by GUID before
                    // the new rows are added.
                    Entity = Context.WeeklyReports.Where(w => w.ProjectID == _ProjectThisPeriod && w.WeekNo == _LastWeekNoThisPeriod).FirstOrDefault();
                    if (Entity == null)
                    {
                        return new ErrorMessage() { Code = 11, Message = "هیچ اطلاعاتی وجود ندارد" };
                    }
                }
            }
            // -1 marks that no version with matching rows was found.
            int VersionForDuplicate = -1;
            // Versions are tried in descending FlowLevel order. For example, if the highest-level
            // version has no rows for this kind but the next one does, the next one's rows are
            // copied.
            foreach (var ProjectUserTypeSchedule_forVersion in ProjectUserTypeSchedule)
            {
                if (Entity.WR_WorkPackages.Where(w => w.WrWpVersion == ProjectUserTypeSchedule_forVersion.Version && w.WorkPackage != null && w.WorkPackage.WorkPackageType != null && w.WorkPackage.WorkPackageType.IsWbs == isWBS).Count() > 0)
                {
                    VersionForDuplicate = ProjectUserTypeSchedule_forVersion.Version.Value;
                    break;
                }
            }
            if (VersionForDuplicate == -1)
            {
                return new ErrorMessage() { Code = 11, Message = "هیچ اطلاعاتی وجود ندارد" };
            }
            else
            {
                List<WR_WorkPackage> newItems = new List<WR_WorkPackage>();
                // Each matching row is copied field by field into a new entity with no ID, so the
                // source rows stay unchanged. The copy always gets version 1.
                foreach (WR_WorkPackage WR_WorkPackage in Entity.WR_WorkPackages.Where(w => w.WrWpVersion == VersionForDuplicate && w.WorkPackage != null && w.WorkPackage.WorkPackageType != null && w.WorkPackage.WorkPackageType.IsWbs == isWBS))
                {
                    WR_WorkPackage newItem = new WR_WorkPackage();

                    newItem.ActualFinish = WR_WorkPackage.ActualFinish;
                    newItem.ActualPercentComplete = WR_WorkPackage.ActualPercentComplete;
                    newItem.ActualShmasiFinish = WR_WorkPackage.ActualShmasiFinish;
                    newItem.ActualShmasiStart = WR_WorkPackage.ActualShmasiStart;
                    newItem.ActualStart = WR_WorkPackage.ActualStart;
                    newItem.ForecastFinish = WR_WorkPackage.ForecastFinish;
                    newItem.ForecastPercentComplete = WR_WorkPackage.ForecastPercentComplete;
                    newItem.ForecastShamsiStart = WR_WorkPackage.ForecastShamsiStart;
                    newItem.ForecastShmasiFinish = WR_WorkPackage.ForecastShmasiFinish;
                    newItem.ForecastStart = WR_WorkPackage.ForecastStart;
                    newItem.MinActualPercent = WR_WorkPackage.MinActualPercent;
                    newItem.SPIReasone = WR_WorkPackage.SPIReasone;
                    newItem.WeeklyReportID = WR_WorkPackage.WeeklyReportID;
                    newItem.WorkPackageID = WR_WorkPackage.WorkPackageID;
                    // Version 1 is also the only version read by GetAllWeeklyReportExecutorValue
                    // and the fallback used by GetCurrentWeekPercents.
                    newItem.WrWpVersion = 1;
                    newItems.Add(newItem);
                }

                // The target is looked up by WeeklyReportGUID again because Entity may have been
                // switched to last week's report above.
                Entity = Context.WeeklyReports.Where(w => w.GUID == WeeklyReportGUID).FirstOrDefault();
                foreach (WR_WorkPackage newItem in newItems)
                {
                    Entity.WR_WorkPackages.Add(newItem);
                }
            }

            // Code 0 means rows were queued. Saving is left to the caller.
            return new ErrorMessage() { Code = 0, Message = "" };
        }

        /// <summary>
        /// Builds one grid row for every enabled work package of the project with the requested
        /// IsWBS flag. It combines baseline dates, this week's plan increment and the latest stored
        /// values for the chosen user type's version. It returns null when the user GUID is
        /// unknown. Rows are produced even for packages that have no stored data.
        /// </summary>
        public WR_WorkPackageGeneral GetAllByProjectGUIDWeeklyReportGUID(Guid ProjectGUID, Guid WeeklyReportGUID, Guid UserGUID, bool IsWBS, int ViewForUserType)
        {
            User User = Context.Users.Where(w => w.GUID == UserGUID).FirstOrDefault();
            if (User == null)
            {
                return null;
            }
            // If the user type is missing or has a null Version, version 1 is used.
            int UserTypeVersion = Context.UserTypes.Where(w => w.ID == ViewForUserType).Select(s => s.Version).FirstOrDefault() ?? 1;

            Project Project = Context.Projects.Where(w => w.GUID == ProjectGUID).FirstOrDefault();
            WeeklyReport WeeklyReport = Context.WeeklyReports.Where(w => w.GUID == WeeklyReportGUID).FirstOrDefault();
            ProjectReport ProjectReport = WeeklyReport.ProjectReports.FirstOrDefault();
            // The baseline number comes from the replan linked to this report if there is one.
            // Otherwise it is the highest WpBaselineNo among the project's active replans, or 0
            // when none exist.
            int WpBaselineNo = ProjectReport.ProjectReplan != null ? ProjectReport.ProjectReplan.WpBaselineNo
                : Context.ProjectReplans.Where(w => w.ProjectID == Project.ID && w.isActive == true).Select(s => s.WpBaselineNo).OrderByDescending(o => o).FirstOrDefault();

            // Packages numbered "--" and disabled packages are left out. Ordering is by the
            // WorkPackageNo string, so "10" sorts before "9".
            List<WorkPackage> WorkPackages = Context.WorkPackages
                .Where(w => w.ProjectID == Project.ID && w.WorkPackageNo != "--" && w.WpDisabled != true && w.WorkPackageType.IsWbs == IsWBS)
                .OrderBy(o => o.WorkPackageNo)
                .ToList();
            List<int> WorkPackageIDs = WorkPackages.Select(s => s.ID).ToList();
            // Only baselines with the selected baseline number are loaded. A package with no such
            // baseline gets null plan fields further down.
            List<WorkPackageBaseline> WorkPackageBaselines = Context.WorkPackageBaselines.Where(w => WorkPackageIDs.Contains(w.WorkPackageID) && w.WpBaselineNo == WpBaselineNo).ToList();
            List<int> WorkPackageBaselineIDs = WorkPackageBaselines.Select(s => s.ID).ToList();
            // Plan progress is loaded only for the current week and the week before. That is all
            // the weekly increment needs.
            List<PMIS.Domain.Entities.ProjectInfo.WorkPackageWeeklyPlanProgress> WeeklyPlanProgresses = Context.WorkPackageWeeklyPlanProgress
                .Where(w => WorkPackageBaselineIDs.Contains(w.WorkPackageBaselineID) && (w.WeekNo == WeeklyReport.WeekNo || w.WeekNo == WeeklyReport.WeekNo - 1))
                .ToList();
            // One query loads every stored row of this project up to the current week for the
            // chosen version. The current and previous values are then picked in memory per
            // package, without a query for each package.
            var WR_WorkPackages = Context.WR_WorkPackages
                .Where(w => w.WeeklyReport.ProjectID == Project.ID && w.WeeklyReport.WeekNo <= WeeklyReport.WeekNo && w.WrWpVersion == UserTypeVersion && w.WorkPackageID != null && WorkPackageIDs.Contains(w.WorkPackageID.Value))
                .Select(s => new { WR_WorkPackage = s, s.WeeklyReport.WeekNo })
                .ToList();

            List<WR_WorkPackageForGrid> WR_WorkPackageForGrids = new List<WR_WorkPackageForGrid>();
            foreach (WorkPackage WorkPackage in WorkPackages)
            {
                WorkPackageBaseline WorkPackageBaseline = WorkPackageBaselines.Where(w => w.WorkPackageID == WorkPackage.ID).FirstOrDefault();
                decimal? PlanPercentComplete = null;
                decimal? PrePlanPercentComplete = null;
                if (WorkPackageBaseline != null)
                {
                    // FirstOrDefault on a nullable projection gives null when that week has no
                    // plan entry.
                    PlanPercentComplete = WeeklyPlanProgresses.Where(w => w.WorkPackageBaselineID == WorkPackageBaseline.ID && w.WeekNo == WeeklyReport.WeekNo).Select(s => s.PlanPercentComplete).FirstOrDefault();
                    PrePlanPercentComplete = WeeklyPlanProgresses.Where(w => w.WorkPackageBaselineID == WorkPackageBaseline.ID && w.WeekNo == WeeklyReport.WeekNo - 1).Select(s => s.PlanPercentComplete).FirstOrDefault();
                }
                // Current is this week's row, if it exists. Previous is the row from the latest
                // earlier week that has one, so gaps of several weeks are skipped.
                WR_WorkPackage Current = WR_WorkPackages.Where(w => w.WeekNo == WeeklyReport.WeekNo && w.WR_WorkPackage.WorkPackageID == WorkPackage.ID).Select(s => s.WR_WorkPackage).FirstOrDefault();
                WR_WorkPackage Previous = WR_WorkPackages.Where(w => w.WeekNo < WeeklyReport.WeekNo && w.WR_WorkPackage.WorkPackageID == WorkPackage.ID).OrderByDescending(o => o.WeekNo).Select(s => s.WR_WorkPackage).FirstOrDefault();
                // Displayed dates and percents come from this week's row if present. Otherwise
                // they are carried forward from the latest earlier row.
                WR_WorkPackage Source = Current ?? Previous;

                // ID is 0 when this week has no row, which SaveData treats as a row to insert.
                // WeeklyPlanPercent is this week's plan minus last week's: for example 30 minus 25
                // gives 5. A missing previous week counts as 0, and a missing current week gives
                // null. The date pickers are hidden once an earlier week has recorded an actual
                // start or finish. MinActualPercent falls back from this week's stored minimum to
                // the previous week's percent and then to 0.
                WR_WorkPackageForGrids.Add(new WR_WorkPackageForGrid()
                {
                    ID = Current != null ? Current.ID : 0,
                    GUID = WorkPackage.GUID.Value,
                    WPNO = WorkPackage.WorkPackageNo,
                    WPName = WorkPackage.Name,
                    SPIReasone = Current != null ? Current.SPIReasone : null,
                    WeeklyPlanPercent = PlanPercentComplete - (PrePlanPercentComplete ?? 0),
                    PlanStartData = WorkPackageBaseline != null ? WorkPackageBaseline.WpBaselineStart : null,
                    PlanStartPassed = WorkPackageBaseline != null && WorkPackageBaseline.WpBaselineStart <= ProjectReport.EffectiveReportDate,
                    PlanShamsiStartData = WorkPackageBaseline != null ? WorkPackageBaseline.WpBaselineShamsiStart : null,
                    PlanFinishData = WorkPackageBaseline != null ? WorkPackageBaseline.WpBaselineFinish : null,
                    PlanFinishPassed = WorkPackageBaseline != null && WorkPackageBaseline.WpBaselineFinish <= ProjectReport.EffectiveReportDate,
                    PlanShamsiFinishData = WorkPackageBaseline != null ? WorkPackageBaseline.WpBaselineShamsiFinish : null,
                    PlanPercentComplete = PlanPercentComplete,
                    TempStart = Source != null ? (Source.ActualStart ?? Source.ForecastStart) : null,
                    Start = Source != null ? (Source.ActualStart ?? Source.ForecastStart) : null,
                    ShamsiStart = Source != null ? (Source.ActualShmasiStart ?? Source.ForecastShamsiStart) : null,
                    TempFinish = Source != null ? (Source.ActualFinish ?? Source.ForecastFinish) : null,
                    Finish = Source != null ? (Source.ActualFinish ?? Source.ForecastFinish) : null,
                    ShowDatePicker = Previous == null || Previous.ActualStart == null,
                    ShowFinishDatePicker = Previous == null || Previous.ActualFinish == null,
                    ShamsiFinish = Source != null ? (Source.ActualShmasiFinish ?? Source.ForecastShmasiFinish) : null,
                    ActualPercentComplete = Source != null ? (Source.ActualPercentComplete ?? Source.ForecastPercentComplete) : null,
                    MinActualPercent = (Current != null ? Current.MinActualPercent : null) ?? (Previous != null ? (Previous.ActualPercentComplete ?? Previous.ForecastPercentComplete) : null) ?? 0,
                    MinSPI = Project.MinimumSPI,
                    StartDateISForecast = Source != null && Source.ActualStart == null && Source.ForecastStart != null,
                    FinishDateISForecast = Source != null && Source.ActualFinish == null && Source.ForecastFinish != null
                });
            }

            // The week-closed flag comes from RepositoryProject, using the same context and this
            // report's ProjectReport ID.
            return new WR_WorkPackageGeneral()
            {
                IsWBS = IsWBS,
                ViewForUserTypeID = ViewForUserType,
                UserGUID = UserGUID,
                WeeklyReportGUID = WeeklyReportGUID,
                WeekIsClose = new PMIS.Domain.Repository.ProjectInfo.RepositoryProject(Context).CheckWeekIsClosed(ProjectGUID, ProjectReport.ID, UserGUID),
                WR_WorkPackages = WR_WorkPackageForGrids
            };
        }

        /// <summary>
        /// Builds the three version grids and merges them package by package into one row model,
        /// keyed on the first grid's rows. It returns null when the user GUID is unknown. Each of
        /// the three calls repeats the full set of queries.
        /// </summary>
        public WR_WorkPackageGeneralAllVersion GetAllByProjectGUIDWeeklyReportGUIDAllVersion(Guid ProjectGUID, Guid WeeklyReportGUID, Guid UserGUID, bool IsWBS)
        {
            User User = Context.Users.Where(w => w.GUID == UserGUID).FirstOrDefault();
            if (User == null)
            {
                return null;
            }
            //بدون پسوند: پیمانکار، پسوند 1: مجری، پسوند 2: مدیر طرح
            WR_WorkPackageGeneral Contractor = GetAllByProjectGUIDWeeklyReportGUID(ProjectGUID, WeeklyReportGUID, UserGUID, IsWBS, (int)CommonPMIS.UserTypeEnum.Contractor);
            WR_WorkPackageGeneral Executor = GetAllByProjectGUIDWeeklyReportGUID(ProjectGUID, WeeklyReportGUID, UserGUID, IsWBS, (int)CommonPMIS.UserTypeEnum.Executor);
            WR_WorkPackageGeneral MC = GetAllByProjectGUIDWeeklyReportGUID(ProjectGUID, WeeklyReportGUID, UserGUID, IsWBS, (int)CommonPMIS.UserTypeEnum.MC);

            List<WR_WorkPackageForGridAllVersion> WR_WorkPackages = new List<WR_WorkPackageForGridAllVersion>();
            // The package list in GetAllByProjectGUIDWeeklyReportGUID does not depend on the user
            // type. The three grids therefore hold the same GUIDs, and each lookup below finds a
            // match.
            foreach (WR_WorkPackageForGrid Item in Contractor.WR_WorkPackages)
            {
                WR_WorkPackageForGrid Item1 = Executor.WR_WorkPackages.Where(w => w.GUID == Item.GUID).FirstOrDefault();
                WR_WorkPackageForGrid Item2 = MC.WR_WorkPackages.Where(w => w.GUID == Item.GUID).FirstOrDefault();
                // ID, SPIReasone and all plan fields come only from the first grid. The two other
                // versions add only their own date, percent and flag fields.
                WR_WorkPackages.Add(new WR_WorkPackageForGridAllVersion()
                {
                    ID = Item.ID,
                    GUID = Item.GUID,
                    WPNO = Item.WPNO,
                    WPName = Item.WPName,
                    SPIReasone = Item.SPIReasone,
                    WeeklyPlanPercent = Item.WeeklyPlanPercent,
                    PlanStartData = Item.PlanStartData,
                    PlanStartPassed = Item.PlanStartPassed,
                    PlanShamsiStartData = Item.PlanShamsiStartData,
                    PlanFinishData = Item.PlanFinishData,
                    PlanFinishPassed = Item.PlanFinishPassed,
                    PlanShamsiFinishData = Item.PlanShamsiFinishData,
                    PlanPercentComplete = Item.PlanPercentComplete,

                    TempStart = Item.TempStart,
                    Start = Item.Start,
                    ShamsiStart = Item.ShamsiStart,
                    TempFinish = Item.TempFinish,
                    Finish = Item.Finish,
                    ShamsiFinish = Item.ShamsiFinish,
                    ActualPercentComplete = Item.ActualPercentComplete,
                    MinActualPercent = Item.MinActualPercent,
                    MinSPI = Item.MinSPI,
                    StartDateISForecast = Item.StartDateISForecast,
                    FinishDateISForecast = Item.FinishDateISForecast,

                    TempStart1 = Item1.TempStart,
                    Start1 = Item1.Start,
                    ShamsiStart1 = Item1.ShamsiStart,
                    TempFinish1 = Item1.TempFinish,
                    Finish1 = Item1.Finish,
                    ShamsiFinish1 = Item1.ShamsiFinish,
                    ActualPercentComplete1 = Item1.ActualPercentComplete,
                    MinActualPercent1 = Item1.MinActualPercent,
                    MinSPI1 = Item1.MinSPI,
                    StartDateISForecast1 = Item1.StartDateISForecast,
                    FinishDateISForecast1 = Item1.FinishDateISForecast,

                    TempStart2 = Item2.TempStart,
                    Start2 = Item2.Start,
                    ShamsiStart2 = Item2.ShamsiStart,
                    TempFinish2 = Item2.TempFinish,
                    Finish2 = Item2.Finish,
                    ShamsiFinish2 = Item2.ShamsiFinish,
                    ActualPercentComplete2 = Item2.ActualPercentComplete,
                    MinActualPercent2 = Item2.MinActualPercent,
                    MinSPI2 = Item2.MinSPI,
                    StartDateISForecast2 = Item2.StartDateISForecast,
                    FinishDateISForecast2 = Item2.FinishDateISForecast
                });
            }

            return new WR_WorkPackageGeneralAllVersion()
            {
                IsWBS = IsWBS,
                ViewForUserType = User.UserTypeID,
                UserGUID = UserGUID,
                WeeklyReportGUID = WeeklyReportGUID,
                WeekIsClose = Contractor.WeekIsClose,
                WR_WorkPackages = WR_WorkPackages
            };
        }

        /// <summary>
        /// Returns one entry for each version-1 row of the project for the requested kind, with its
        /// package GUID, week number and actual percent. Forecast-only rows give a null
        /// ActualPercentComplete. The join casts the report ID to int? so it can match the nullable
        /// WeeklyReportID.
        /// </summary>
        public List<WR_WorkPackageExecutorValue> GetAllWeeklyReportExecutorValue(Guid ProjectGUID, bool isWBS)
        {
            return Context.WR_WorkPackages
                .Join(Context.WeeklyReports, WR_WorkPackage => WR_WorkPackage.WeeklyReportID, WeeklyReport => (int?)WeeklyReport.ID, (WR_WorkPackage, WeeklyReport) => new { WR_WorkPackage, WeeklyReport })
                .Where(h => h.WeeklyReport.Project.GUID == ProjectGUID && h.WR_WorkPackage.WrWpVersion == 1 && h.WR_WorkPackage.WorkPackage.WorkPackageType.IsWbs == isWBS)
                .Select(h => new WR_WorkPackageExecutorValue()
                {
                    WorkPackageGUID = h.WR_WorkPackage.WorkPackage.GUID.Value,
                    WeekNo = h.WeeklyReport.WeekNo,
                    ActualPercentComplete = h.WR_WorkPackage.ActualPercentComplete
                })
                .ToList();
        }

        /// <summary>
        /// Flattens every row of one report, across all versions, into export lines ordered by
        /// version and then package number. Baseline dates are written as yyyy-MM-dd strings. The
        /// baseline number is chosen the same way as in the grid method.
        /// </summary>
        public List<WR_WorkPackageExcelExport> GetAllByWeeklyReportGUIDForExcelExport(Guid WeeklyReportGUID)
        {
            WeeklyReport WeeklyReport = Context.WeeklyReports.Where(w => w.GUID == WeeklyReportGUID).FirstOrDefault();
            ProjectReport ProjectReport = WeeklyReport.ProjectReports.FirstOrDefault();
            int WpBaselineNo = ProjectReport.ProjectReplan != null ? ProjectReport.ProjectReplan.WpBaselineNo
                : Context.ProjectReplans.Where(w => w.ProjectID == WeeklyReport.ProjectID && w.isActive == true).Select(s => s.WpBaselineNo).OrderByDescending(o => o).FirstOrDefault();
            // User types with a version are loaded once so that each row can be labelled with the
            // name of the type that owns its version.
            var UserTypes = Context.UserTypes.Where(w => w.Version != null).ToList();

            List<WR_WorkPackageExcelExport> WR_WorkPackageExcelExports = new List<WR_WorkPackageExcelExport>();
            foreach (WR_WorkPackage WR_WorkPackage in WeeklyReport.WR_WorkPackages.OrderBy(o => o.WrWpVersion).ThenBy(o => o.WorkPackage.WorkPackageNo))
            {
                WorkPackageBaseline WorkPackageBaseline = WR_WorkPackage.WorkPackage.WorkPackageBaselines.Where(w => w.WpBaselineNo == WpBaselineNo).FirstOrDefault();
                // A row whose package has no baseline at the selected number gets an empty
                // progress list. Its plan percent and weekly increment then stay null.
                var WeeklyPlanProgresses = WorkPackageBaseline == null ? new List<PMIS.Domain.Entities.ProjectInfo.WorkPackageWeeklyPlanProgress>() : WorkPackageBaseline.WorkPackageWeeklyPlanProgresses.ToList();
                decimal? PlanPercentComplete = WeeklyPlanProgresses.Where(w => w.WeekNo == WeeklyReport.WeekNo).Select(s => s.PlanPercentComplete).FirstOrDefault();
                decimal? PrePlanPercentComplete = WeeklyPlanProgresses.Where(w => w.WeekNo == WeeklyReport.WeekNo - 1).Select(s => s.PlanPercentComplete).FirstOrDefault();
                WR_WorkPackageExcelExports.Add(new WR_WorkPackageExcelExport()
                {
                    WPNO = WR_WorkPackage.WorkPackage.WorkPackageNo,
                    WPName = WR_WorkPackage.WorkPackage.Name,
                    PlanShamsiStartData = WorkPackageBaseline?.WpBaselineShamsiStart,
                    PlanStartData = WorkPackageBaseline?.WpBaselineStart?.ToString("yyyy-MM-dd"),
                    PlanShamsiFinishData = WorkPackageBaseline?.WpBaselineShamsiFinish,
                    PlanFinishData = WorkPackageBaseline?.WpBaselineFinish?.ToString("yyyy-MM-dd"),
                    PlanPercentComplete = PlanPercentComplete,
                    WeeklyPlanPercent = PlanPercentComplete - (PrePlanPercentComplete ?? 0),
                    ShamsiStart = WR_WorkPackage.ActualShmasiStart,
                    Start = WR_WorkPackage.ActualStart,
                    ShamsiFinish = WR_WorkPackage.ActualShmasiFinish,
                    Finish = WR_WorkPackage.ActualFinish,
                    ForecastShamsiStart = WR_WorkPackage.ForecastShamsiStart,
                    ForecastStart = WR_WorkPackage.ForecastStart,
                    ForecastShamsiFinish = WR_WorkPackage.ForecastShmasiFinish,
                    ForecastFinish = WR_WorkPackage.ForecastFinish,
                    ActualPercentComplete = WR_WorkPackage.ActualPercentComplete ?? WR_WorkPackage.ForecastPercentComplete,
                    UserTypeName = UserTypes.Where(w => w.Version == WR_WorkPackage.WrWpVersion).Select(s => s.Name).FirstOrDefault()
                });
            }
            return WR_WorkPackageExcelExports;
        }

        /// <summary>
        /// Returns the project-wide actual and plan percents for the report's week, with 0 in place
        /// of any value that cannot be found. It returns null when the user GUID is unknown. Only
        /// progress rows with no work package type and no work package are read.
        /// </summary>
        public CurrentWeekPercent GetCurrentWeekPercents(Guid ProjectGUID, Guid WeeklyReportGUID, Guid UserGUID, bool isWBS, int ViewForUserTypeID)
        {
            User User = Context.Users.Where(w => w.GUID == UserGUID).FirstOrDefault();
            if (User == null)
            {
                return null;
            }
            // Unlike the grid method, this takes the version straight from the chosen user type,
            // with no default of 1.
            int UserTypeVersion = Context.UserTypes.Where(w => w.ID == ViewForUserTypeID).FirstOrDefault().Version.Value;
            WeeklyReport WeeklyReport = Context.WeeklyReports.Where(w => w.GUID == WeeklyReportGUID).FirstOrDefault();

            CurrentWeekPercent ActualComplate = Context.ProjectPeriodActualProgress.Join(Context.Projects, ProjectPeriodActualProgres => ProjectPeriodActualProgres.ProjectID, Project => Project.ID, (ProjectPeriodActualProgres, Project) => new { ProjectPeriodActualProgres, Project })
               .Where(h => h.Project.GUID == ProjectGUID && h.ProjectPeriodActualProgres.ReportNo == WeeklyReport.WeekNo && h.ProjectPeriodActualProgres.WorkPackageTypeID == null && h.ProjectPeriodActualProgres.WorkPackageID == null && h.ProjectPeriodActualProgres.isWBS == isWBS && h.ProjectPeriodActualProgres.UserTypeVersion == UserTypeVersion).Select(s => new CurrentWeekPercent()
               {
                   Actual = s.ProjectPeriodActualProgres.ActualPercent,
                   Plan = 0
               }).FirstOrDefault();

            // First fallback: if the chosen version has nothing for this week, version 1 for the
            // same week is used.
            if (ActualComplate == null)
            {
                ActualComplate = Context.ProjectPeriodActualProgress.Join(Context.Projects, ProjectPeriodActualProgres => ProjectPeriodActualProgres.ProjectID, Project => Project.ID, (ProjectPeriodActualProgres, Project) => new { ProjectPeriodActualProgres, Project })
                    .Where(h => h.Project.GUID == ProjectGUID && h.ProjectPeriodActualProgres.ReportNo == WeeklyReport.WeekNo && h.ProjectPeriodActualProgres.WorkPackageTypeID == null && h.ProjectPeriodActualProgres.WorkPackageID == null && h.ProjectPeriodActualProgres.isWBS == isWBS && h.ProjectPeriodActualProgres.UserTypeVersion == 1).Select(s => new CurrentWeekPercent()
                    {
                        Actual = s.ProjectPeriodActualProgres.ActualPercent,
                        Plan = 0
                    }).FirstOrDefault();
            }

            // Second fallback: version 1 of the previous week. It is only tried after week 1,
            // since week 0 does not exist.
            if (ActualComplate == null && WeeklyReport.WeekNo > 1)
            {
                ActualComplate = Context.ProjectPeriodActualProgress.Join(Context.Projects, ProjectPeriodActualProgres => ProjectPeriodActualProgres.ProjectID, Project => Project.ID, (ProjectPeriodActualProgres, Project) => new { ProjectPeriodActualProgres, Project })
                    .Where(h => h.Project.GUID == ProjectGUID && h.ProjectPeriodActualProgres.ReportNo == WeeklyReport.WeekNo - 1 && h.ProjectPeriodActualProgres.WorkPackageTypeID == null && h.ProjectPeriodActualProgres.WorkPackageID == null && h.ProjectPeriodActualProgres.isWBS == isWBS && h.ProjectPeriodActualProgres.UserTypeVersion == 1).Select(s => new CurrentWeekPercent()
                    {
                        Actual = s.ProjectPeriodActualProgres.ActualPercent,
                        Plan = 0
                    }).FirstOrDefault();
            }

            //in milestone was return null PlanComplate had error
            CurrentWeekPercent PlanComplate = Context.ProjectPeriodPlanProgress.Join(Context.Projects, ProjectPeriodplanProgres => ProjectPeriodplanProgres.ProjectID, Project => Project.ID, (ProjectPeriodplanProgres, Project) => new { ProjectPeriodplanProgres, Project }).Where(h => h.Project.GUID == ProjectGUID && h.ProjectPeriodplanProgres.ReportNo == WeeklyReport.WeekNo && h.ProjectPeriodplanProgres.WorkPackageTypeID == null && h.ProjectPeriodplanProgres.isWBS == isWBS).Select(s => new CurrentWeekPercent()
            {
                Actual = 0,
                Plan = s.ProjectPeriodplanProgres.PlanPercent
            }).FirstOrDefault();
            // A missing actual or plan entry becomes 0, so the result always has both values.
            return new CurrentWeekPercent() { Actual = (ActualComplate == null) ? 0 : ActualComplate.Actual, Plan = (PlanComplate == null) ? 0 : PlanComplate.Plan };
        }

        /// <summary>
        /// Stores the submitted grid rows for one report under a version derived from the user,
        /// then stores the section comment. It runs the three time-behind recalculations and
        /// commits everything with one SaveChanges. Code 1 means the user type may not save. Any
        /// non-zero code from UserCanWorkOnReport is passed back unchanged, and in both cases
        /// nothing is saved.
        /// </summary>
        public ErrorMessage SaveData(WR_WorkPackageGeneral WR_WorkPackageGeneral)
        {
            ErrorMessage ErrorMessage = new ErrorMessage();
            User User = Context.Users.Where(w => w.GUID == WR_WorkPackageGeneral.UserGUID).FirstOrDefault();
            // Only user type IDs 1, 3, 4 and 5 may save. Every other type gets code 1 before any
            // data is touched.
            if (User.UserTypeID != 1 && User.UserTypeID != 3 && User.UserTypeID != 4 && User.UserTypeID != 5)//forbiden build
            {
                ErrorMessage.Code = 1;
                ErrorMessage.Message = "شما مجاز به ثبت اطلاعات نمی باشید.";
                return ErrorMessage;
            }

            int UserTypeVersion = 0;
            // A user whose own type has a version writes under that version. A user whose type has
            // none writes under the version of the type being viewed.
            if (User.UserType.Version == null)
            {
                UserTypeVersion = Context.UserTypes.Where(w => w.ID == WR_WorkPackageGeneral.ViewForUserTypeID).FirstOrDefault().Version.Value;

            }
            else
            {
                UserTypeVersion = User.UserType.Version.Value;
            }
            WeeklyReport WeeklyReport = Context.WeeklyReports.Where(w => w.GUID == WR_WorkPackageGeneral.WeeklyReportGUID).FirstOrDefault();
            ProjectReport ProjectReport = WeeklyReport.ProjectReports.FirstOrDefault();
            Project Project = WeeklyReport.Project;
            RepositoryUser RepositoryUser = new RepositoryUser(Context, _httpContextAccessor);
            // Whether this user may edit this project's report is decided by RepositoryUser. Any
            // non-zero code stops the save.
            ErrorMessage = RepositoryUser.UserCanWorkOnReport(User, Project, ProjectReport);
            if (ErrorMessage.Code != 0)
            {
                return ErrorMessage;
            }


            WR_WorkPackage WR_WorkPackage = new WR_WorkPackage();
            //if the report was approved by executor before
            List<WorkPackage> WorkPackages = Context.WorkPackages.Where(w => w.ProjectID == Project.ID).ToList();
            // If rows already exist for this version and kind, incoming rows are matched by ID and
            // updated. Otherwise every incoming row is inserted as new.
            if (WeeklyReport.WR_WorkPackages.Where(w => w.WrWpVersion == UserTypeVersion && w.WorkPackage.WorkPackageType.IsWbs == WR_WorkPackageGeneral.IsWBS).Count() > 0)
            {
                bool isNew = false;
                foreach (var cWR_WorkPackage in WR_WorkPackageGeneral.WR_WorkPackages)//it is for save checkcout for for rather than Time and Period
                {
                    isNew = false;
                    // Rows sent with ID 0 (no row this week, as built by the grid method) do not
                    // match here. A new row is created for them.
                    WR_WorkPackage = WeeklyReport.WR_WorkPackages.Where(w => w.ID == cWR_WorkPackage.ID && w.WrWpVersion == UserTypeVersion).FirstOrDefault();
                    if (WR_WorkPackage == null)
                    {
                        WR_WorkPackage = new WR_WorkPackage();
                        var currentPacage = WorkPackages.Where(w => w.GUID == cWR_WorkPackage.GUID).FirstOrDefault();
                        WR_WorkPackage.WorkPackageID = currentPacage.ID;
                        // MinActualPercent is set only on new rows. Existing rows keep their
                        // stored minimum.
                        WR_WorkPackage.MinActualPercent = cWR_WorkPackage.MinActualPercent;
                        WR_WorkPackage.WrWpVersion = UserTypeVersion;
                        isNew = true;
                    }
                    WR_WorkPackage.SPIReasone = cWR_WorkPackage.SPIReasone;
                    // On update, a start on or before EffectiveReportDate is stored as actual and
                    // clears the forecast fields. A later start, or none at all, is stored as a
                    // forecast together with the submitted percent.
                    if (cWR_WorkPackage.Start != null && cWR_WorkPackage.Start <= ProjectReport.EffectiveReportDate)
                    {
                        WR_WorkPackage.ActualPercentComplete = cWR_WorkPackage.ActualPercentComplete;
                        WR_WorkPackage.ActualShmasiStart = (cWR_WorkPackage.Start != null) ? PMIS.Infrastructure.MyType.CPersian(cWR_WorkPackage.Start) : null;
                        WR_WorkPackage.ActualStart = cWR_WorkPackage.Start;
                        WR_WorkPackage.ForecastPercentComplete = null;
                        WR_WorkPackage.ForecastShamsiStart = null;
                        WR_WorkPackage.ForecastStart = null;
                    }
                    else
                    {
                        WR_WorkPackage.ForecastPercentComplete = cWR_WorkPackage.ActualPercentComplete;
                        WR_WorkPackage.ActualPercentComplete = null;
                        WR_WorkPackage.ActualShmasiStart = null;
                        WR_WorkPackage.ActualStart = null;
                        WR_WorkPackage.ForecastPercentComplete = cWR_WorkPackage.ActualPercentComplete;
                        WR_WorkPackage.ForecastShamsiStart = (cWR_WorkPackage.Start != null) ? PMIS.Infrastructure.MyType.CPersian(cWR_WorkPackage.Start) : null;
                        WR_WorkPackage.ForecastStart = cWR_WorkPackage.Start;
                    }

                    // A finish after EffectiveReportDate is a forecast. Otherwise, including a
                    // null finish, it is stored as actual, so a null finish clears both finish
                    // fields.
                    if (cWR_WorkPackage.Finish != null && cWR_WorkPackage.Finish > ProjectReport.EffectiveReportDate)//before from v1,v0,v3
                    {
                        WR_WorkPackage.ActualFinish = null;
                        WR_WorkPackage.ActualShmasiFinish = null;
                        WR_WorkPackage.ForecastFinish = cWR_WorkPackage.Finish;
                        WR_WorkPackage.ForecastShmasiFinish = (cWR_WorkPackage.Finish != null) ? PMIS.Infrastructure.MyType.CPersian(cWR_WorkPackage.Finish) : null;
                    }
                    else
                    {
                        WR_WorkPackage.ActualFinish = cWR_WorkPackage.Finish;
                        WR_WorkPackage.ActualShmasiFinish = (cWR_WorkPackage.Finish != null) ? PMIS.Infrastructure.MyType.CPersian(cWR_WorkPackage.Finish) : null;
                        WR_WorkPackage.ForecastFinish = null;
                        WR_WorkPackage.ForecastShmasiFinish = null;
                    }
                    // Only newly created rows are added to the report. Existing rows are tracked
                    // entities and are changed in place.
                    if (isNew)
                    {
                        WeeklyReport.WR_WorkPackages.Add(WR_WorkPackage);
                    }

                }

            }
            else
            {
                WR_WorkPackage = new WR_WorkPackage();
                foreach (var cWR_WorkPackage in WR_WorkPackageGeneral.WR_WorkPackages)
                {
                    var currentPacage = WorkPackages.Where(w => w.GUID == cWR_WorkPackage.GUID).FirstOrDefault();
                    WR_WorkPackage = new WR_WorkPackage();
                    WR_WorkPackage.WorkPackageID = currentPacage.ID;
                    WR_WorkPackage.SPIReasone = cWR_WorkPackage.SPIReasone;
                    WR_WorkPackage.MinActualPercent = cWR_WorkPackage.MinActualPercent;
                    WR_WorkPackage.WrWpVersion = UserTypeVersion;

                    // On first insert the cut-off is ReportEndDate rather than
                    // EffectiveReportDate. A start after it is a forecast. A null start falls into
                    // the actual branch and leaves every start field null.
                    if (cWR_WorkPackage.Start != null && cWR_WorkPackage.Start > ProjectReport.ReportEndDate)
                    {
                        WR_WorkPackage.ActualPercentComplete = null;
                        WR_WorkPackage.ActualShmasiStart = null;
                        WR_WorkPackage.ActualStart = null;
                        WR_WorkPackage.ForecastPercentComplete = cWR_WorkPackage.ActualPercentComplete;
                        WR_WorkPackage.ForecastShamsiStart = (cWR_WorkPackage.Start != null) ? PMIS.Infrastructure.MyType.CPersian(cWR_WorkPackage.Start) : null;
                        WR_WorkPackage.ForecastStart = cWR_WorkPackage.Start;
                    }
                    else
                    {
                        WR_WorkPackage.ActualPercentComplete = cWR_WorkPackage.ActualPercentComplete;
                        WR_WorkPackage.ActualShmasiStart = (cWR_WorkPackage.Start != null) ? PMIS.Infrastructure.MyType.CPersian(cWR_WorkPackage.Start) : null;
                        WR_WorkPackage.ActualStart = cWR_WorkPackage.Start;
                        WR_WorkPackage.ForecastPercentComplete = null;
                        WR_WorkPackage.ForecastShamsiStart = null;
                        WR_WorkPackage.ForecastStart = null;
                    }
                    // Finish uses the same ReportEndDate cut-off. A finish on or before it, or a
                    // null finish, is stored as actual.
                    if (cWR_WorkPackage.Finish != null && cWR_WorkPackage.Finish > ProjectReport.ReportEndDate)
                    {
                        WR_WorkPackage.ActualFinish = null;
                        WR_WorkPackage.ActualShmasiFinish = null;
                        WR_WorkPackage.ForecastFinish = cWR_WorkPackage.Finish;
                        WR_WorkPackage.ForecastShmasiFinish = (cWR_WorkPackage.Finish != null) ? PMIS.Infrastructure.MyType.CPersian(cWR_WorkPackage.Finish) : null;
                    }
                    else
                    {
                        WR_WorkPackage.ActualFinish = cWR_WorkPackage.Finish;
                        WR_WorkPackage.ActualShmasiFinish = (cWR_WorkPackage.Finish != null) ? PMIS.Infrastructure.MyType.CPersian(cWR_WorkPackage.Finish) : null;
                        WR_WorkPackage.ForecastFinish = null;
                        WR_WorkPackage.ForecastShmasiFinish = null;
                    }
                    WeeklyReport.WR_WorkPackages.Add(WR_WorkPackage);
                }
            }
            // WBS and non-WBS grids keep their comments in separate sections of the same report.
            int SectionID = (int)CommentSectionStatus.WR_WP;
            //for WBS
            if (WR_WorkPackageGeneral.IsWBS)
            {
                SectionID = (int)CommentSectionStatus.WBS;
            }
            Entities.WeeklyReport.WR_Comment Comment = Context.WR_Comments.Where(w => w.WeeklyReportID == WeeklyReport.ID && w.SectionID == SectionID).FirstOrDefault();
            bool isWRExist = true;
            // A new comment row starts as seen by the contractor and not seen by the executor.
            if (Comment == null)
            {
                Comment = new Entities.WeeklyReport.WR_Comment();
                Comment.WeeklyReportID = WeeklyReport.ID;
                Comment.SectionID = SectionID;
                Comment.ContractorSeen = (int)CommentSeenStatus.Seen;
                Comment.ExecutorSeen = (int)CommentSeenStatus.NotSeen;
                isWRExist = false;
            }
            // The text goes into the column for the viewed user type. Any other type ID leaves all
            // three columns unchanged, but a new comment row is still added.
            switch (WR_WorkPackageGeneral.ViewForUserTypeID)
            {
                case (int)CommonPMIS.UserTypeEnum.Contractor:
                    Comment.ContractorComment = WR_WorkPackageGeneral.Comment;
                    break;
                case (int)CommonPMIS.UserTypeEnum.Executor:
                    Comment.ExecutorComment = WR_WorkPackageGeneral.Comment;
                    break;
                case (int)CommonPMIS.UserTypeEnum.MC:
                    Comment.MCComment = WR_WorkPackageGeneral.Comment;
                    break;

            }
            if (isWRExist == false)
            {
                Context.WR_Comments.Add(Comment);
            }

            // to save effect of timebehindlevel3,2,1
            RepositoryProjectPeriodActualProgress RepositoryProjectPeriodActualProgress = new RepositoryProjectPeriodActualProgress(Context);
            // The three calculations get the report, kind and version just saved, in order level
            // 3, then 2, then 1. The SaveChanges after them commits the rows, the comment and any
            // changes they made in the shared context.
            RepositoryProjectPeriodActualProgress.CalcTimeBehindLevel3(ProjectReport.ID, WR_WorkPackageGeneral.IsWBS, UserTypeVersion);
            RepositoryProjectPeriodActualProgress.CalcTimeBehindLevel2(ProjectReport.ID, WR_WorkPackageGeneral.IsWBS, UserTypeVersion);
            RepositoryProjectPeriodActualProgress.CalcTimeBehindLevel1(ProjectReport.ID, WR_WorkPackageGeneral.IsWBS, UserTypeVersion);
            Context.SaveChanges();

            // Code 0 together with a message means success.
            ErrorMessage.Code = 0;
            ErrorMessage.Message = "اطلاعات شما با موفقیت در سیستم ذخیره شد.";
            return ErrorMessage;
        }


    }

}
