using Microsoft.AspNetCore.Http;
using PMIS.Domain.Entities;
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.Athuntication.AthunticationBaseTable;
using PMIS.Domain.Entities.Drill;
using PMIS.Domain.Repository.Athuntication.User;
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.Drill;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PMIS.Domain.Repository.Drill
{
    public partial class RepositoryWellStatusReport : IRepositoryWellStatusReport
    {
        protected readonly PMISDBContext Context;
        private IHttpContextAccessor _httpContextAccessor;
        public RepositoryWellStatusReport(PMISDBContext context, IHttpContextAccessor httpContextAccessor)
        {
            Context = context;
            _httpContextAccessor = httpContextAccessor;
        }

        /// <summary>
        /// Builds one grid row per well of the project, ordered by name. Current statuses come from
        /// this report. The Last* statuses come from the newest earlier report under the same
        /// version.
        /// </summary>
        public WellStatusReportGeneral GetAllByProjectGUIDWeeklyReportGUID(Guid ProjectGUID, Guid WeeklyReportGUID, Guid UserGUID, int ViewForUserType)
        {
            // The version comes from the viewed user type and falls back to 1 when missing.
            var UserTypeVersion = Context.UserTypes.Where(w => w.ID == ViewForUserType).Select(s => s.Version).FirstOrDefault() ?? 1;
            var cWeeklyReport = Context.WeeklyReports.Where(w => w.GUID == WeeklyReportGUID).FirstOrDefault();
            var cProjectReport = cWeeklyReport.ProjectReports.FirstOrDefault();
            var cProjectReplan = cProjectReport.ProjectReplan ?? Context.ProjectReplans.Where(w => w.ProjectID == cProjectReport.ProjectID && w.isActive).OrderByDescending(o => o.WpBaselineNo).FirstOrDefault();
            var ProjectReplanID = cProjectReplan == null ? 0 : cProjectReplan.ID;

            var WellStatusReports = cProjectReport.WellStatusReports.Where(w => w.UserTypeVersion == UserTypeVersion).ToList();
            var LastWellStatusReports = Context.WellStatusReports.Where(w => w.ProjectReport.ProjectID == cProjectReport.ProjectID
                && w.ProjectReport.ReportNO < cProjectReport.ReportNO && w.UserTypeVersion == UserTypeVersion)
                .Select(s => new
                {
                    s.WellID,
                    s.ProjectReport.ReportNO,
                    s.PreWellDrillingStautsID,
                    s.CurrentWellDrillingStautsID,
                    s.PostWellDrillingStautsID
                }).ToList();
            // The plan is this week's plan row only, not a cumulative figure.
            var WellDrillPlans = Context.WellDrillPlans.Where(w => w.ProjectReplanID == ProjectReplanID && w.ReportNO == cProjectReport.ReportNO).ToList();
            var WellDrillProgresses = cProjectReport.WellDrillProgresses.Where(w => w.UserTypeVersion == UserTypeVersion).ToList();
            var Wells = Context.Wells.Where(w => w.WorkPackage.Project.GUID == ProjectGUID).OrderBy(o => o.Name).ToList();

            var cWellStatusReportGeneral = new WellStatusReportGeneral();
            cWellStatusReportGeneral.ViewForUserTypeID = ViewForUserType;
            cWellStatusReportGeneral.UserGUID = UserGUID;
            cWellStatusReportGeneral.WeeklyReportGUID = WeeklyReportGUID;
            cWellStatusReportGeneral.WeekIsClose = new PMIS.Domain.Repository.ProjectInfo.RepositoryProject(Context).CheckWeekIsClosed(ProjectGUID, cProjectReport.ID, UserGUID);
            cWellStatusReportGeneral.WellStatusReports = new List<WellStatusReportForGrid>();
            foreach (var cWell in Wells)
            {
                var cWellStatusReport = WellStatusReports.Where(w => w.WellID == cWell.ID).FirstOrDefault();
                var cLastWellStatusReport = LastWellStatusReports.Where(w => w.WellID == cWell.ID).OrderByDescending(o => o.ReportNO).FirstOrDefault();
                // HasHole, HasMilestone and HasDrilling count the well's rows across all reports
                // and versions, not only this report.
                cWellStatusReportGeneral.WellStatusReports.Add(new WellStatusReportForGrid()
                {
                    ID = cWellStatusReport == null ? 0 : cWellStatusReport.ID,
                    GUID = cWellStatusReport == null ? Guid.Empty : cWellStatusReport.GUID,
                    WellGUID = cWell.GUID,
                    WellName = cWell.Name,
                    WellTypeName = cWell.WellType == null ? null : cWell.WellType.Name,
                    WellLocation = cWell.WellLocation,
                    RigName = cWell.Rig == null ? null : cWell.Rig.Name,
                    DrillDepthPlan = WellDrillPlans.Where(w => w.WellID == cWell.ID).Select(p => (decimal?)p.DrilledDepth).FirstOrDefault(),
                    DrillDepthProgress = WellDrillProgresses.Where(w => w.WellID == cWell.ID).Select(p => (decimal?)p.DrilledDepth).FirstOrDefault(),
                    EstimatedDrillingDuration = cWell.EstimatedDrillingDuration,
                    RealizedCapacity = cWell.RealizedCapacity,
                    HasHole = cWell.WellHoles.Count > 0,
                    HasMilestone = cWell.WellMilestones.Count > 0,
                    HasDrilling = cWell.WellDrillProgresses.Count > 0,
                    PreWellDrillingStautsID = cWellStatusReport == null ? null : cWellStatusReport.PreWellDrillingStautsID,
                    CurrentWellDrillingStautsID = cWellStatusReport == null ? null : cWellStatusReport.CurrentWellDrillingStautsID,
                    PostWellDrillingStautsID = cWellStatusReport == null ? null : cWellStatusReport.PostWellDrillingStautsID,
                    PreWellDrillingStautsName = cWellStatusReport == null || cWellStatusReport.PreWellDrillingStauts == null ? null : cWellStatusReport.PreWellDrillingStauts.Name,
                    CurrentWellDrillingStautsName = cWellStatusReport == null || cWellStatusReport.CurrentWellDrillingStauts == null ? null : cWellStatusReport.CurrentWellDrillingStauts.Name,
                    PostWellDrillingStautsName = cWellStatusReport == null || cWellStatusReport.PostWellDrillingStauts == null ? null : cWellStatusReport.PostWellDrillingStauts.Name,
                    LastPreWellDrillingStautsID = cLastWellStatusReport == null ? null : cLastWellStatusReport.PreWellDrillingStautsID,
                    LastCurrentWellDrillingStautsID = cLastWellStatusReport == null ? null : cLastWellStatusReport.CurrentWellDrillingStautsID,
                    LastPostWellDrillingStautsID = cLastWellStatusReport == null ? null : cLastWellStatusReport.PostWellDrillingStautsID
                });
            }
            return cWellStatusReportGeneral;
        }

        /// <summary>
        /// For each status category, returns the share of wells whose latest visible status has
        /// StepStatus 100 ("Done") against all others ("Not Done").
        /// </summary>
        public CurrentWeekPercent GetCurrentWeekPercents(Guid ProjectGUID, Guid WeeklyReportGUID, Guid UserGUID)
        {
            var Project = Context.Projects.Where(w => w.GUID == ProjectGUID).FirstOrDefault();
            var User = Context.Users.Where(w => w.GUID == UserGUID).FirstOrDefault();
            //کاربر بدون نسخه (مدیر سیستم) گزارش را از دید مجری می بیند
            var ViewForUserTypeID = User.UserType.Version == null ? (int)CommonPMIS.UserTypeEnum.Executor : User.UserTypeID;
            // This flow level limits which versions' statuses are counted below. It is looked up
            // for the viewed type, which is the executor type for a user without a version.
            var currentUserFlow = Context.ProjectUserTypeSchedules.Where(w => w.ProjectID == Project.ID
            && w.UserTypeID == ViewForUserTypeID).FirstOrDefault().FlowLevel;
            var UserTypeVersion = 0;

            if (User.UserType.Version == null)
                UserTypeVersion = Context.UserTypes.Where(w => w.ID == ViewForUserTypeID).FirstOrDefault().Version.Value;
            else
                UserTypeVersion = User.UserType.Version.Value;
            var ProjectUserTypeSchedules = Context.ProjectUserTypeSchedules.Where(w => w.ProjectID == Project.ID
            && w.UserTypeID == User.UserTypeID).ToList();
            var ProjectReport = (Context.WeeklyReports.Where(w => w.GUID == WeeklyReportGUID).FirstOrDefault()).ProjectReports.FirstOrDefault();

            var cRepositoryWellStatusReport = new RepositoryWellStatusReport(Context, _httpContextAccessor);
            // WellID 0 requests every well reported in this report. Wells with no status visible
            // at the user's own flow level are already dropped here.
            var c = cRepositoryWellStatusReport.GetWellForReport(ProjectGUID, WeeklyReportGUID, 0, UserGUID);
            var CUrrentNotStart = c.Wells.Select(s =>
                   s.WellDrillingStautses.Where(w => w.WellDrillingStatusCategoryID == 1).
                       OrderByDescending(t => t.ID).FirstOrDefault()).Where(w => w.StepStatus == -1)
                   .Count();
            var PostNotStart = c.Wells.Select(s =>
                   s.WellDrillingStautses.Where(w => w.WellDrillingStatusCategoryID == 2).
                       OrderByDescending(t => t.ID).FirstOrDefault()).Where(w => w.StepStatus == -1)
                   .Count();

            var PreNotStart = c.Wells.Select(s =>
                   s.WellDrillingStautses.Where(w => w.WellDrillingStatusCategoryID == 3).
                       OrderByDescending(t => t.ID).FirstOrDefault()).Where(w => w.StepStatus == -1)
                   .Count();
            var cCurrentWeekPercent = new CurrentWeekPercent();
            var PreCategoryCurrentWeekPercent = new List<CategoryCurrentWeekPercent>();
            // Category 3 feeds "Pre". Per well, the status with the highest ID at or below
            // currentUserFlow is taken, and placeholders with StepStatus -1 are excluded. A null
            // StepStatus counts as Not Done. The denominator is every well with a real Pre status
            // regardless of flow level. Example: 8 such wells, 6 at 100, gives Done 75.00 and Not
            // Done 25.00.
            PreCategoryCurrentWeekPercent.Add(new CategoryCurrentWeekPercent()
            {
                CategoryTitle = "Pre",
                Wells = c.
                Wells.Select(s =>
                s.WellDrillingStautses.
                Where(w => w.FlowLevel <= currentUserFlow && w.WellDrillingStatusCategoryID == 3).
                OrderByDescending(w => w.ID).FirstOrDefault()).
                Where(w => w.StepStatus != -1).
                GroupBy(w => w.StepStatus == 100).Select(ss =>
                new WellPercent()
                {
                    Title = ss.Key ? "Done" : "Not Done",
                    Percent = Math.Round(
                        (ss.Count()
                        * 100.0
                        /
                        c.Wells.Where(w => w.PreStatus != -1).Count())
                        , 2),
                    CountOfWell =
                    ss.Count()
                }).ToList()
            });
            cCurrentWeekPercent.PreCategoryCurrentWeekPercent = PreCategoryCurrentWeekPercent;

            var PostCategoryCurrentWeekPercent = new List<CategoryCurrentWeekPercent>();
            // Same rule as "Pre", using category 2 and PostStatus.
            PostCategoryCurrentWeekPercent.Add(new CategoryCurrentWeekPercent()
            {
                CategoryTitle = "Post",
                Wells = c.
                Wells.Select(s =>
                s.WellDrillingStautses.
                Where(w => w.FlowLevel <= currentUserFlow && w.WellDrillingStatusCategoryID == 2).
                OrderByDescending(w => w.ID).FirstOrDefault()).
                Where(w => w.StepStatus != -1).
                GroupBy(w => w.StepStatus == 100).Select(ss =>
                new WellPercent()
                {
                    Title = ss.Key ? "Done" : "Not Done",
                    Percent = Math.Round(ss.Count() * 100.0 / c.Wells.Where(w => w.PostStatus != -1).Count(), 2),
                    CountOfWell =
                    ss.Count()
                }).ToList()
            });
            cCurrentWeekPercent.PostCategoryCurrentWeekPercent = PostCategoryCurrentWeekPercent;

            var CurrentCategoryCurrentWeekPercent = new List<CategoryCurrentWeekPercent>();
            // Same rule as "Pre", using category 1 and CurrentStatus.
            CurrentCategoryCurrentWeekPercent.Add(new CategoryCurrentWeekPercent()
            {
                CategoryTitle = "Drilling",
                Wells = c.
                Wells.Select(s =>
                s.WellDrillingStautses.
                Where(w => w.FlowLevel <= currentUserFlow && w.WellDrillingStatusCategoryID == 1).
                OrderByDescending(w => w.ID).FirstOrDefault()).
                Where(w => w.StepStatus != -1).
                GroupBy(w => w.StepStatus == 100).Select(ss =>
                new WellPercent()
                {
                    Title = ss.Key ? "Done" : "Not Done",
                    Percent = Math.Round(ss.Count() * 100.0 / c.Wells.Where(w => w.CurrentStatus != -1).Count(), 2),
                    CountOfWell =
                    ss.Count()
                }).ToList()
            });
            cCurrentWeekPercent.CurrentCategoryCurrentWeekPercent = CurrentCategoryCurrentWeekPercent;
            return cCurrentWeekPercent;
        }
        /// <summary>
        /// Only the Contractor, Admin, Executor and MC user types may save. Any other type gets
        /// Code 1.
        /// </summary>
        public ErrorMessage SaveData(WellStatusReportGeneral WellStatusReportGeneral)
        {
            ErrorMessage cErrorMessage = new ErrorMessage();
            var User = Context.Users.Where(w => w.GUID == WellStatusReportGeneral.UserGUID).FirstOrDefault();
            if (User.UserTypeID != (int)CommonPMIS.UserTypeEnum.Contractor &&
                User.UserTypeID != (int)CommonPMIS.UserTypeEnum.Admin &&
                User.UserTypeID != (int)CommonPMIS.UserTypeEnum.Executor &&
                User.UserTypeID != (int)CommonPMIS.UserTypeEnum.MC)
            {
                cErrorMessage.Code = 1;
                cErrorMessage.Message = "شما مجاز به ثبت اطلاعات نمی باشید.";
                return cErrorMessage;
            }
            var UserTypeVersion = 0;
            // The user's own version wins. A user type without a version saves under the version
            // of the type it is viewing for.
            if (User.UserType.Version == null)
                UserTypeVersion = Context.UserTypes.Where(w => w.ID == WellStatusReportGeneral.ViewForUserTypeID).FirstOrDefault().Version.Value;
            else
                UserTypeVersion = User.UserType.Version.Value;
            var cWeeklyReport = Context.WeeklyReports.Where(w => w.GUID == WellStatusReportGeneral.WeeklyReportGUID).FirstOrDefault();
            var cProjectReport = cWeeklyReport.ProjectReports.FirstOrDefault();
            var cProject = cWeeklyReport.Project;
            var cRepositoryUser = new Athuntication.User.RepositoryUser(Context, _httpContextAccessor);
            cErrorMessage = cRepositoryUser.UserCanWorkOnReport(User, cProject, cProjectReport);
            if (cErrorMessage.Code != 0)
                return cErrorMessage;
            var cWellStatusReport = new Entities.Drill.WellStatusReport();

            // Update-or-insert runs by row GUID under this version. Unlike drill progress, every
            // grid row is saved, so null statuses from the grid overwrite stored ones.
            if (cProjectReport.WellStatusReports.Where(w => w.UserTypeVersion == UserTypeVersion).Count() > 0)
            {
                var held = false;
                foreach (var cWellStatusReportForGrid in WellStatusReportGeneral.WellStatusReports)
                {
                    var WellGUID = cWellStatusReportForGrid.WellGUID;
                    var cWell = Context.Wells.Where(w => w.GUID == WellGUID).FirstOrDefault();
                    held = false;
                    cWellStatusReport = cProjectReport.WellStatusReports.Where(w => w.GUID == cWellStatusReportForGrid.GUID && w.UserTypeVersion == UserTypeVersion).FirstOrDefault();
                    if (cWellStatusReport == null)
                    {
                        cWellStatusReport = new Entities.Drill.WellStatusReport();
                        cWellStatusReport.GUID = Guid.NewGuid();
                        cWellStatusReport.WellID = cWell.ID;
                        cWellStatusReport.ProjectReportID = cProjectReport.ID;
                        cWellStatusReport.UserTypeVersion = UserTypeVersion;
                        held = true;
                    }
                    cWellStatusReport.CurrentWellDrillingStautsID = cWellStatusReportForGrid.CurrentWellDrillingStautsID;
                    cWellStatusReport.PreWellDrillingStautsID = cWellStatusReportForGrid.PreWellDrillingStautsID;
                    cWellStatusReport.PostWellDrillingStautsID = cWellStatusReportForGrid.PostWellDrillingStautsID;
                    // Only new rows are added. Existing tracked rows are saved through change
                    // tracking.
                    if (held)
                        cProjectReport.WellStatusReports.Add(cWellStatusReport);
                }

            }
            else
            {
                // This is the first save under this version: every grid row is inserted, including
                // ones with all statuses null.
                cWellStatusReport = new Entities.Drill.WellStatusReport();
                foreach (var cWellStatusReportForGrid in WellStatusReportGeneral.WellStatusReports)
                {
                    var WellGUID = cWellStatusReportForGrid.WellGUID;
                    var cWell = Context.Wells.Where(w => w.GUID == WellGUID).FirstOrDefault();
                    cWellStatusReport = new Entities.Drill.WellStatusReport();
                    cWellStatusReport.GUID = Guid.NewGuid();
                    cWellStatusReport.WellID = cWell.ID;
                    cWellStatusReport.ProjectReportID = cProjectReport.ID;
                    cWellStatusReport.CurrentWellDrillingStautsID = cWellStatusReportForGrid.CurrentWellDrillingStautsID;
                    cWellStatusReport.PreWellDrillingStautsID = cWellStatusReportForGrid.PreWellDrillingStautsID;
                    cWellStatusReport.PostWellDrillingStautsID = cWellStatusReportForGrid.PostWellDrillingStautsID;
                    cWellStatusReport.UserTypeVersion = UserTypeVersion;
                    cProjectReport.WellStatusReports.Add(cWellStatusReport);
                }
            }
            Context.SaveChanges();
            cErrorMessage.Code = 0;
            cErrorMessage.Message = "اطلاعات شما با موفقیت در سیستم ذخیره شد.";
            return cErrorMessage;
        }

        /// <summary>
        /// Collects, per well, the non-null Pre, Current and Post statuses from all of this
        /// report's status rows across every version. Each status is tagged with the flow level of
        /// the user type owning that version. A WellID of 0 means all wells. Wells with no row in
        /// this report do not appear.
        /// </summary>
        private WellForReport GetWellForReport(Guid ProjectGUID, Guid WeeklyReportGUID, int WellID, Guid UserGUID)
        {
            var Project = Context.Projects.Where(w => w.GUID == ProjectGUID).FirstOrDefault();
            var ProjectReport = (Context.WeeklyReports.Where(w => w.GUID == WeeklyReportGUID).FirstOrDefault()).ProjectReports.FirstOrDefault();
            var User = Context.Users.Where(w => w.GUID == UserGUID).FirstOrDefault();
            var VersionFlowLevels = (from ProjectUserTypeSchedule in Context.ProjectUserTypeSchedules
                                     join UserType in Context.UserTypes on ProjectUserTypeSchedule.UserTypeID equals UserType.ID
                                     where ProjectUserTypeSchedule.ProjectID == Project.ID
                                     select new
                                     {
                                         ProjectUserTypeSchedule.UserTypeID,
                                         UserType.Version,
                                         ProjectUserTypeSchedule.FlowLevel
                                     }).ToList();
            // A user type with no schedule in the project gets int.MaxValue, which lets it see
            // every flow level.
            var UserFlowLevel = VersionFlowLevels.Where(w => w.UserTypeID == User.UserTypeID).Select(s => (int?)s.FlowLevel).FirstOrDefault() ?? int.MaxValue;
            var WellStatusReports = Context.WellStatusReports.Where(w => w.ProjectReportID == ProjectReport.ID
                && (WellID == 0 || w.WellID == WellID)).ToList();

            var cWellForReport = new WellForReport();
            foreach (var cWellStatusReportGroup in WellStatusReports.GroupBy(g => g.WellID))
            {
                var WellDrillingStautses = new List<WellDrillingStautsForReport>();
                foreach (var cWellStatusReport in cWellStatusReportGroup)
                {
                    // Without a schedule for that version, the flow level is 0. When several types
                    // share a version, the first match is used.
                    var FlowLevel = VersionFlowLevels.Where(w => w.Version == cWellStatusReport.UserTypeVersion).Select(s => s.FlowLevel).FirstOrDefault();
                    foreach (var cWellDrillingStauts in new[] { cWellStatusReport.PreWellDrillingStauts, cWellStatusReport.CurrentWellDrillingStauts, cWellStatusReport.PostWellDrillingStauts }.Where(w => w != null))
                    {
                        WellDrillingStautses.Add(new WellDrillingStautsForReport()
                        {
                            ID = cWellDrillingStauts.ID,
                            WellDrillingStatusCategoryID = cWellDrillingStauts.WellDrillingStatusCategoryID,
                            FlowLevel = FlowLevel,
                            StepStatus = cWellDrillingStauts.StepStatus
                        });
                    }
                }
                //only the wells whose status the user can see (reported at or below his flow level)
                if (WellDrillingStautses.Where(w => w.FlowLevel <= UserFlowLevel).Count() == 0)
                    continue;
                // These are computed before placeholders are added, so they never pick the
                // placeholder ID 0. Each takes the status from the highest flow level, then the
                // highest ID, or -1 when the category is empty. The list itself still holds
                // statuses above the user's flow level, so callers filter it again.
                var cWellForReportItem = new WellForReportItem()
                {
                    WellDrillingStautses = WellDrillingStautses,
                    CurrentStatus = WellDrillingStautses.Where(w => w.WellDrillingStatusCategoryID == 1).OrderByDescending(o => o.FlowLevel).ThenByDescending(o => o.ID).Select(s => (int?)s.ID).FirstOrDefault() ?? -1,
                    PostStatus = WellDrillingStautses.Where(w => w.WellDrillingStatusCategoryID == 2).OrderByDescending(o => o.FlowLevel).ThenByDescending(o => o.ID).Select(s => (int?)s.ID).FirstOrDefault() ?? -1,
                    PreStatus = WellDrillingStautses.Where(w => w.WellDrillingStatusCategoryID == 3).OrderByDescending(o => o.FlowLevel).ThenByDescending(o => o.ID).Select(s => (int?)s.ID).FirstOrDefault() ?? -1
                };
                //a category without any reported status counts as not started (StepStatus -1)
                foreach (var WellDrillingStatusCategoryID in new[] { 1, 2, 3 })
                {
                    // The placeholder has flow level 0, so it passes any flow filter that callers
                    // apply.
                    if (WellDrillingStautses.Where(w => w.WellDrillingStatusCategoryID == WellDrillingStatusCategoryID).Count() == 0)
                    {
                        WellDrillingStautses.Add(new WellDrillingStautsForReport()
                        {
                            ID = 0,
                            WellDrillingStatusCategoryID = WellDrillingStatusCategoryID,
                            FlowLevel = 0,
                            StepStatus = -1
                        });
                    }
                }
                cWellForReport.Wells.Add(cWellForReportItem);
            }
            return cWellForReport;
        }

        private class WellForReport
        {
            public List<WellForReportItem> Wells { get; set; } = new List<WellForReportItem>();
        }

        private class WellForReportItem
        {
            public List<WellDrillingStautsForReport> WellDrillingStautses { get; set; }
            /// <summary>
            /// This is a status ID, or -1 when the well has no status in this category.
            /// </summary>
            public int PreStatus { get; set; }
            public int PostStatus { get; set; }
            public int CurrentStatus { get; set; }
        }

        private class WellDrillingStautsForReport
        {
            public int ID { get; set; }
            public int WellDrillingStatusCategoryID { get; set; }
            public int FlowLevel { get; set; }
            /// <summary>
            /// The placeholder uses -1. Callers treat 100 as done.
            /// </summary>
            public int? StepStatus { get; set; }
        }
    }
}
