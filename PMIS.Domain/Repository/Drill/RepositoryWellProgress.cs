using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.Athuntication.AthunticationBaseTable;
using PMIS.Domain.Entities.Drill;
using PMIS.Domain.Entities.DrillBase;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Domain.Entities.WeeklyReport;
using PMIS.Domain.Repository.Athuntication.User;
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.Drill;
using System;
using System.Linq;

namespace PMIS.Domain.Repository.Drill
{
    /// <summary>
    /// Reads and saves per-well drilled depth for one weekly report. Rows are kept apart by
    /// UserTypeVersion, so each version of a user type keeps its own set of figures for the same
    /// report.
    /// </summary>
    public class RepositoryWellDrillProgress : IRepositoryWellDrillProgress
    {
        protected readonly PMISDBContext Context;

        private IHttpContextAccessor _httpContextAccessor;
        
        public RepositoryWellDrillProgress(PMISDBContext context, IHttpContextAccessor httpContextAccessor)
        {
            Context = context;
            _httpContextAccessor = httpContextAccessor;
        }

        /// <summary>
        /// Returns null when the user or weekly report is not found, or when the weekly report has
        /// no project report. Otherwise it returns one grid row per well of the project, ordered by
        /// name. A well with no progress row still gets a row, with ID 0, GUID Guid.Empty and
        /// DrilledDepth null.
        /// </summary>
        public WellDrillProgressGeneral GetAllByProjectGUIDWeeklyReportGUID(Guid ProjectGUID, Guid WeeklyReportGUID, Guid UserGUID, int ViewForUserType)
        {
            User cUser = Context.Users.Where(w => w.GUID == UserGUID).FirstOrDefault();
            Entities.WeeklyReport.WeeklyReport cWeeklyReport = Context.WeeklyReports.Where(w => w.GUID == WeeklyReportGUID).FirstOrDefault();
            if (cUser == null || cWeeklyReport == null)
            {
                return null;
            }
            ProjectReport cProjectReport = cWeeklyReport.ProjectReports.FirstOrDefault();
            if (cProjectReport == null)
            {
                return null;
            }

            // The version comes from the viewed user type, not from the user's own type. When no
            // row is found or its Version is null, version 1 is used.
            int UserTypeVersion = Context.UserTypes.Where(w => w.ID == ViewForUserType).Select(s => s.Version).FirstOrDefault() ?? 1;

            // The report's own replan takes priority. Without one, the active replan of the
            // project with the highest WpBaselineNo is used. When there is none at all, 0 becomes
            // the filter value for plans.
            ProjectReplan cProjectReplan = cProjectReport.ProjectReplan ?? Context.ProjectReplans.Where(w => w.ProjectID == cProjectReport.ProjectID && w.isActive).OrderByDescending(o => o.WpBaselineNo).FirstOrDefault();
            int ProjectReplanID = cProjectReplan == null ? 0 : cProjectReplan.ID;
            // Only plan rows for this report number are loaded, so PlanDrilledDepth is the plan
            // for this week rather than a cumulative figure.
            var WellDrillPlans = Context.WellDrillPlans.Where(w => w.ProjectReplanID == ProjectReplanID && w.ReportNO == cProjectReport.ReportNO).ToList();
            var WellDrillProgresses = cProjectReport.WellDrillProgresses.Where(w => w.UserTypeVersion == UserTypeVersion).ToList();
            var Wells = Context.Wells.Where(w => w.WorkPackage.Project.GUID == ProjectGUID).OrderBy(o => o.Name).ToList();

            WellDrillProgressGeneral cWellDrillProgressGeneral = new WellDrillProgressGeneral();
            cWellDrillProgressGeneral.ViewForUserTypeID = ViewForUserType;
            cWellDrillProgressGeneral.UserGUID = UserGUID;
            cWellDrillProgressGeneral.WeeklyReportGUID = WeeklyReportGUID;
            cWellDrillProgressGeneral.WeekIsClose = new PMIS.Domain.Repository.ProjectInfo.RepositoryProject(Context).CheckWeekIsClosed(ProjectGUID, cProjectReport.ID, UserGUID);
            cWellDrillProgressGeneral.WellDrillProgresses = new System.Collections.Generic.List<WellDrillProgressForGrid>();
            foreach (Well cWell in Wells)
            {
                // If a well has more than one row under this version, the first one returned is
                // shown.
                Entities.Drill.WellDrillProgress cWellDrillProgress = WellDrillProgresses.Where(w => w.WellID == cWell.ID).FirstOrDefault();
                // MaxDepth is the largest HoleDepthEnd over the well's holes and is null when the
                // well has no holes. The int cast truncates, so 1234.9 becomes 1234.
                cWellDrillProgressGeneral.WellDrillProgresses.Add(new WellDrillProgressForGrid()
                {
                    ID = cWellDrillProgress == null ? 0 : cWellDrillProgress.ID,
                    GUID = cWellDrillProgress == null ? Guid.Empty : cWellDrillProgress.GUID,
                    WellGUID = cWell.GUID,
                    WellName = cWell.Name,
                    DrilledDepth = cWellDrillProgress == null ? (decimal?)null : cWellDrillProgress.DrilledDepth,
                    PlanDrilledDepth = WellDrillPlans.Where(w => w.WellID == cWell.ID).Select(p => (decimal?)p.DrilledDepth).FirstOrDefault(),
                    NTPValue = cWellDrillProgress == null ? 0 : cWellDrillProgress.NTPValue,
                    WellTypeID = cWell.WellTypeID,
                    WellTypeName = cWell.WellType == null ? null : cWell.WellType.Name,
                    RigID = cWell.RigID ?? 0,
                    RigName = cWell.Rig == null ? null : cWell.Rig.Name,
                    MaxDepth = (int?)cWell.WellHoles.Select(h => (decimal?)h.HoleDepthEnd).Max()
                });
            }
            return cWellDrillProgressGeneral;
        }

        /// <summary>
        /// Returns cumulative plan and actual depth as a percent of the total planned depth.
        /// Example with two wells whose final plans are 1000 and 2000: the total is 3000. Plans to
        /// date of 500 and 1000 give Plan 50. Latest reported depths of 600 and 300 give Actual 30.
        /// </summary>
        public CurrentWeekPercent GetCurrentWeekPercents(Guid ProjectGUID, Guid WeeklyReportGUID, Guid UserGUID)
        {
            User cUser = Context.Users.Where(w => w.GUID == UserGUID).FirstOrDefault();
            Entities.WeeklyReport.WeeklyReport cWeeklyReport = Context.WeeklyReports.Where(w => w.GUID == WeeklyReportGUID).FirstOrDefault();
            ProjectReport cProjectReport = cWeeklyReport == null ? null : cWeeklyReport.ProjectReports.FirstOrDefault();
            if (cUser == null || cProjectReport == null)
            {
                return null;
            }
            // Unlike the grid, the version here comes from the user's own type, defaulting to 1.
            int UserTypeVersion = cUser.UserType.Version ?? 1;
            ProjectReplan cProjectReplan = cProjectReport.ProjectReplan ?? Context.ProjectReplans.Where(w => w.ProjectID == cProjectReport.ProjectID && w.isActive).OrderByDescending(o => o.WpBaselineNo).FirstOrDefault();
            int ProjectReplanID = cProjectReplan == null ? 0 : cProjectReplan.ID;

            //عمق رسیده هر چاه تا این دوره، نسبت به عمق نهایی برنامه چاه ها
            var WellDrillPlans = Context.WellDrillPlans.Where(w => w.ProjectReplanID == ProjectReplanID).ToList();
            // Rows come from every report of the project up to and including this one, so a well
            // not reported this week keeps its last reported depth.
            var WellDrillProgresses = Context.WellDrillProgresses.Where(w => w.ProjectReport.ProjectID == cProjectReport.ProjectID
                && w.ProjectReport.ReportNO <= cProjectReport.ReportNO && w.UserTypeVersion == UserTypeVersion)
                .Select(s => new { s.WellID, s.ProjectReport.ReportNO, s.DrilledDepth }).ToList();
            // A well's final planned depth is its largest planned DrilledDepth over all report
            // numbers. These are summed across wells.
            decimal TotalDepth = WellDrillPlans.GroupBy(g => g.WellID).Sum(s => s.Max(m => m.DrilledDepth));
            // For each well, the plan row with the highest report number not after this report is
            // used.
            decimal PlanDepth = WellDrillPlans.Where(w => w.ReportNO <= cProjectReport.ReportNO).GroupBy(g => g.WellID).Sum(s => s.OrderByDescending(o => o.ReportNO).First().DrilledDepth);
            decimal ActualDepth = WellDrillProgresses.GroupBy(g => g.WellID).Sum(s => s.OrderByDescending(o => o.ReportNO).First().DrilledDepth);

            // A total of 0 yields 0 rather than a division error. Math.Round on decimal rounds
            // half to even, so 12.345 becomes 12.34.
            return new CurrentWeekPercent()
            {
                Plan = TotalDepth == 0 ? 0 : Math.Round(PlanDepth * 100 / TotalDepth, 2),
                Actual = TotalDepth == 0 ? 0 : Math.Round(ActualDepth * 100 / TotalDepth, 2)
            };
        }

        /// <summary>
        /// Only user types 1, 3, 4 and 5 may save. Any other type gets Code 1 and nothing is
        /// written.
        /// </summary>
        public ErrorMessage SaveData(WellDrillProgressGeneral WellDrillProgressGeneral)
        {
            ErrorMessage cErrorMessage = new ErrorMessage();
            User cUser = Context.Users.Where(w => w.GUID == WellDrillProgressGeneral.UserGUID).FirstOrDefault();
            if (! (cUser.UserTypeID == 1 || cUser.UserTypeID == 3 || cUser.UserTypeID == 4 || cUser.UserTypeID == 5))
            {
                cErrorMessage.Code = 1;
                cErrorMessage.Message = "شما مجاز به ثبت اطلاعات نمی باشید.";
                return cErrorMessage;
            }
            
            int UserTypeVersion = 0;
            // The user's own version wins. A user type without a version saves under the version
            // of the type it is viewing for.
            UserTypeVersion = cUser.UserType.Version ?? (Context.UserTypes.Where(w => w.ID == WellDrillProgressGeneral.ViewForUserTypeID).FirstOrDefault()).Version.Value;
            Entities.WeeklyReport.WeeklyReport cWeeklyReport = Context.WeeklyReports.Where(w => w.GUID == WellDrillProgressGeneral.WeeklyReportGUID).FirstOrDefault();

            ProjectReport cProjectReport = cWeeklyReport.ProjectReports.FirstOrDefault();

            Project cProject = cWeeklyReport.Project;


            RepositoryUser repositoryUser = new RepositoryUser(Context, _httpContextAccessor);

            // A non-zero Code from this check is returned as is, and nothing is saved.
            cErrorMessage = repositoryUser.UserCanWorkOnReport(cUser, cProject, cProjectReport);
            if (cErrorMessage.Code != 0)
            {
                return cErrorMessage;
            }

            Entities.Drill.WellDrillProgress cWellDrillProgress = new Entities.Drill.WellDrillProgress();

            // If this report already has rows under this version, grid rows are matched by GUID
            // and updated, or inserted when unmatched. Otherwise every filled grid row is
            // inserted.
            if (cProjectReport.WellDrillProgresses.Where(w => w.UserTypeVersion == UserTypeVersion).Count() > 0)
            {
                bool IsNEW = false;
                foreach (var cWellDrillProgressForGrid in WellDrillProgressGeneral.WellDrillProgresses)
                {
                    // A blank depth skips the well. An existing row for it is left unchanged, not
                    // removed.
                    if (cWellDrillProgressForGrid.DrilledDepth != null)
                    {
                        Guid WellGUID = cWellDrillProgressForGrid.WellGUID;
                        Well cWell = Context.Wells.Where(w => w.GUID == WellGUID).FirstOrDefault();
                        IsNEW = false;
                        // Grid rows for wells without progress carry Guid.Empty, so they fall
                        // through to the insert path.
                        cWellDrillProgress = cProjectReport.WellDrillProgresses.Where(w => w.GUID == cWellDrillProgressForGrid.GUID && w.UserTypeVersion == UserTypeVersion).FirstOrDefault();
                        if (cWellDrillProgress == null)
                        {
                            cWellDrillProgress = new Entities.Drill.WellDrillProgress();
                            cWellDrillProgress.GUID = Guid.NewGuid();
                            cWellDrillProgress.WellID = cWell.ID;
                            cWellDrillProgress.ProjectReportID = cProjectReport.ID;

                            cWellDrillProgress.DrilledDepth = cWellDrillProgressForGrid.DrilledDepth.Value;
                            cWellDrillProgress.NTPValue = cWellDrillProgressForGrid.NTPValue;
                            cWellDrillProgress.UserTypeVersion = UserTypeVersion;
                            IsNEW = true;
                        }
                        // For an existing row this assignment is the update. For a new row it
                        // repeats the values set above.
                        cWellDrillProgress.DrilledDepth = cWellDrillProgressForGrid.DrilledDepth.Value;
                        cWellDrillProgress.NTPValue = cWellDrillProgressForGrid.NTPValue;
                        // Only new rows are added. Changes to existing rows are picked up by the
                        // context's change tracking on SaveChanges.
                        if (IsNEW)
                        {
                            cProjectReport.WellDrillProgresses.Add(cWellDrillProgress);
                        }

                    }
                }
            }
            else
            {
                // This is the first save under this version for the report. Each well is looked up
                // even when its depth is blank, but only filled rows are inserted.
                cWellDrillProgress = new Entities.Drill.WellDrillProgress();

                foreach (var cWellDrillProgressForGrid in WellDrillProgressGeneral.WellDrillProgresses)
                {
                    Guid WellGUID = cWellDrillProgressForGrid.WellGUID;

                    Well cWell = Context.Wells.Where(w => w.GUID == WellGUID).FirstOrDefault();
                    if (cWellDrillProgressForGrid.DrilledDepth != null)
                    {
                        cWellDrillProgress = new Entities.Drill.WellDrillProgress();
                        cWellDrillProgress.GUID = Guid.NewGuid();
                        cWellDrillProgress.WellID = cWell.ID;
                        cWellDrillProgress.ProjectReportID = cProjectReport.ID;

                        cWellDrillProgress.DrilledDepth = cWellDrillProgressForGrid.DrilledDepth.Value;
                        cWellDrillProgress.NTPValue = cWellDrillProgressForGrid.NTPValue;
                        cWellDrillProgress.UserTypeVersion = UserTypeVersion;
                        cProjectReport.WellDrillProgresses.Add(cWellDrillProgress);
                    }
                }
            }
            int SectionID = 8;
            // There is one comment row per weekly report and SectionID.
            Entities.WeeklyReport.WR_Comment WR_Comment = Context.WR_Comments.Where(w => w.WeeklyReportID == cWeeklyReport.ID && w.SectionID == SectionID).FirstOrDefault();
            // IS_NEW stays true for an existing comment and is set to false when a new one is
            // created. The Add below runs only when it is false.
            bool IS_NEW = true;
            if (WR_Comment == null)
            {
                WR_Comment = new Entities.WeeklyReport.WR_Comment();
                WR_Comment.WeeklyReportID = cWeeklyReport.ID;
                WR_Comment.SectionID = SectionID;
                WR_Comment.ContractorSeen = 1;
                WR_Comment.ExecutorSeen = 0;
                IS_NEW = false;
            }
            // View type 4 writes the contractor comment and 3 writes the executor comment. Type 5,
            // and any other type, leaves the text unchanged, but a newly created comment row is
            // still added.
            switch (WellDrillProgressGeneral.ViewForUserTypeID)
            {
                case 4:
                    {
                        WR_Comment.ContractorComment = WellDrillProgressGeneral.Comment;
                        break;
                    }
                case 3:
                    {
                        WR_Comment.ExecutorComment = WellDrillProgressGeneral.Comment;
                        break;
                    }
                case 5:
                    {
                        break;
                    }
            }
            if (!IS_NEW)
            {
                Context.WR_Comments.Add(WR_Comment);
            }

           
            // Progress rows and the comment are written in this single SaveChanges call.
            Context.SaveChanges();
            cErrorMessage.Code = 0;
            cErrorMessage.Message = "اطلاعات شما با موفقیت در سیستم ذخیره شد.";
            return cErrorMessage;
        }

    }
}
