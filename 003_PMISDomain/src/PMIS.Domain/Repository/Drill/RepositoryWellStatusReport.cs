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

        public CurrentWeekPercent GetCurrentWeekPercents(Guid ProjectGUID, Guid WeeklyReportGUID, Guid UserGUID)
        {
            var Project = Context.Projects.Where(w => w.GUID == ProjectGUID).FirstOrDefault();
            var ViewForUserTypeID = Project.ViewForUserTypeID;
            var User = Context.Users.Where(w => w.GUID == UserGUID).FirstOrDefault();
            var currentUserFlow = Context.ProjectUserTypeSchedule.Where(w => w.ProjectTypeID == Project.ProjectTypeID
            && w.UserTypeID == ViewForUserTypeID).FirstOrDefault().FlowLevel;
            var UserTypeVersion = 0;

            if (User.UserType.Version == null)
                UserTypeVersion = Context.UserTypes.Where(w => w.ID == ViewForUserTypeID).FirstOrDefault().Version.Value;
            else
                UserTypeVersion = User.UserType.Version.Value;
            var ProjectUserTypeSchedules = Context.ProjectUserTypeSchedule.Where(w => w.ProjectTypeID == Project.ProjectTypeID
            && w.UserTypeID == User.UserTypeID).ToList();
            var ProjectReport = (Context.WeeklyReports.Where(w => w.GUID == WeeklyReportGUID).FirstOrDefault()).ProjectReports.FirstOrDefault();

            var cRepositoryWellStatusReport = new RepositoryWellStatusReport(Context, _httpContextAccessor);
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
            PreCategoryCurrentWeekPercent.Add(new CategoryCurrentWeekPercent()
            {
                CategoryTitle = "Pre",
                Wells = c.
                Wells.Select(s =>
                s.WellDrillingStautses.
                Where(w => w.FlowLevel <= currentUserFlow).
                OrderByDescending(w => w.ID).FirstOrDefault()).
                Where(w => w.WellDrillingStatusCategoryID == 3).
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
            PostCategoryCurrentWeekPercent.Add(new CategoryCurrentWeekPercent()
            {
                CategoryTitle = "Post",
                Wells = c.
                Wells.Select(s =>
                s.WellDrillingStautses.
                Where(w => w.FlowLevel <= currentUserFlow).
                OrderByDescending(w => w.ID).FirstOrDefault()).
                Where(w => w.WellDrillingStatusCategoryID == 2).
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
            CurrentCategoryCurrentWeekPercent.Add(new CategoryCurrentWeekPercent()
            {
                CategoryTitle = "Drilling",
                Wells = c.
                Wells.Select(s =>
                s.WellDrillingStautses.
                Where(w => w.FlowLevel <= currentUserFlow).
                OrderByDescending(w => w.ID).FirstOrDefault()).
                Where(w => w.WellDrillingStatusCategoryID == 1).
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
        public ErrorMessage SaveData(WellStatusReportGeneral WellStatusReportGeneral)
        {
            ErrorMessage cErrorMessage = new ErrorMessage();
            var User = Context.Users.Where(w => w.GUID == WellStatusReportGeneral.UserGUID).FirstOrDefault();
            if (User.UserTypeID != (int)EnumLibrary.USER_TYPE.CONTRACTOR_REPRESENTATIVE &&
                User.UserTypeID != (int)EnumLibrary.USER_TYPE.CONTRACTOR_ADMIN &&
                User.UserTypeID != (int)EnumLibrary.USER_TYPE.EVROFEN &&
                User.UserTypeID != (int)EnumLibrary.USER_TYPE.CONSULTANT)
            {
                cErrorMessage.Code = 1;
                cErrorMessage.Message = "شما مجاز به ثبت اطلاعات نمی باشید.";
                return cErrorMessage;
            }
            var UserTypeVersion = 0;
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
            var cWellStatusReport = new WellStatusReport();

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
                        cWellStatusReport = new WellStatusReport();
                        cWellStatusReport.GUID = Guid.NewGuid();
                        cWellStatusReport.WellID = cWell.ID;
                        cWellStatusReport.ProjectReportID = cProjectReport.ID;
                        cWellStatusReport.UserTypeVersion = UserTypeVersion;
                        held = true;
                    }
                    cWellStatusReport.CurrentWellDrillingStautsID = cWellStatusReportForGrid.CurrentWellDrillingStautsID;
                    cWellStatusReport.PreWellDrillingStautsID = cWellStatusReportForGrid.PreWellDrillingStautsID;
                    cWellStatusReport.PostWellDrillingStautsID = cWellStatusReportForGrid.PostWellDrillingStautsID;
                    if (held)
                        cProjectReport.WellStatusReports.Add(cWellStatusReport);
                }

            }
            else
            {
                cWellStatusReport = new WellStatusReport();
                foreach (var cWellStatusReportForGrid in WellStatusReportGeneral.WellStatusReports)
                {
                    var WellGUID = cWellStatusReportForGrid.WellGUID;
                    var cWell = Context.Wells.Where(w => w.GUID == WellGUID).FirstOrDefault();
                    cWellStatusReport = new WellStatusReport();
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


    }
}
