using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.Athuntication.AthunticationBaseTable;
using PMIS.Domain.Entities.Drill;
using PMIS.Domain.Entities.DrillBase;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Domain.Entities.WeeklyReport;
using PMIS.Domain.Infrastructure.ProjectInfraInfra.Services;
using PMIS.Domain.Repository.Athuntication.User;
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.Drill;
using PMIS.Infrastructure.ViewModels.ProjectInfoViewModel;
using System;
using System.Linq;

namespace PMIS.Domain.Repository.Drill
{
    public class RepositoryWellDrillProgress : IRepositoryWellDrillProgress
    {
        protected readonly PMISDBContext Context;

        private IHttpContextAccessor _httpContextAccessor;
        
        public RepositoryWellDrillProgress(PMISDBContext context, IHttpContextAccessor httpContextAccessor)
        {
            Context = context;
            _httpContextAccessor = httpContextAccessor;
        }

        public CurrentWeekPercent GetCurrentWeekPercents(Guid ProjectGUID, Guid WeeklyReportGUID, Guid UserGUID)
        {
            return null;
        }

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
            UserTypeVersion = cUser.UserType.Version ?? (Context.UserTypes.Where(w => w.ID == WellDrillProgressGeneral.ViewForUserTypeID).FirstOrDefault()).Version.Value;
            WeeklyReport cWeeklyReport = Context.WeeklyReports.Where(w => w.GUID == WellDrillProgressGeneral.WeeklyReportGUID).FirstOrDefault();

            ProjectReport cProjectReport = cWeeklyReport.ProjectReports.FirstOrDefault();

            Project cProject = cWeeklyReport.Project;


            RepositoryUser repositoryUser = new RepositoryUser(Context, _httpContextAccessor);

            cErrorMessage = repositoryUser.UserCanWorkOnReport(cUser, cProject, cProjectReport);
            if (cErrorMessage.Code != 0)
            {
                return cErrorMessage;
            }

            WellDrillProgress cWellDrillProgress = new WellDrillProgress();

            if (cProjectReport.WellDrillProgresses.Where(w => w.UserTypeVersion == UserTypeVersion).Count() > 0)
            {
                bool IsNEW = false;
                foreach (var cWellDrillProgressForGrid in WellDrillProgressGeneral.WellDrillProgresses)
                {
                    if (cWellDrillProgressForGrid.DrilledDepth != null)
                    {
                        Guid WellGUID = cWellDrillProgressForGrid.WellGUID;
                        Well cWell = Context.Wells.Where(w => w.GUID == WellGUID).FirstOrDefault();
                        IsNEW = false;
                        cWellDrillProgress = cProjectReport.WellDrillProgresses.Where(w => w.GUID == cWellDrillProgressForGrid.GUID && w.UserTypeVersion == UserTypeVersion).FirstOrDefault();
                        if (cWellDrillProgress == null)
                        {
                            cWellDrillProgress = new WellDrillProgress();
                            cWellDrillProgress.GUID = Guid.NewGuid();
                            cWellDrillProgress.WellID = cWell.ID;
                            cWellDrillProgress.ProjectReportID = cProjectReport.ID;

                            cWellDrillProgress.DrilledDepth = cWellDrillProgressForGrid.DrilledDepth.Value;
                            cWellDrillProgress.NTPValue = cWellDrillProgressForGrid.NTPValue;
                            cWellDrillProgress.UserTypeVersion = UserTypeVersion;
                            IsNEW = true;
                        }
                        cWellDrillProgress.DrilledDepth = cWellDrillProgressForGrid.DrilledDepth.Value;
                        cWellDrillProgress.NTPValue = cWellDrillProgressForGrid.NTPValue;
                        if (IsNEW)
                        {
                            cProjectReport.WellDrillProgresses.Add(cWellDrillProgress);
                        }

                    }
                }
            }
            else
            {
                cWellDrillProgress = new WellDrillProgress();

                foreach (var cWellDrillProgressForGrid in WellDrillProgressGeneral.WellDrillProgresses)
                {
                    Guid WellGUID = cWellDrillProgressForGrid.WellGUID;

                    Well cWell = Context.Wells.Where(w => w.GUID == WellGUID).FirstOrDefault();
                    if (cWellDrillProgressForGrid.DrilledDepth != null)
                    {
                        cWellDrillProgress = new WellDrillProgress();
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
            WR_Comment WR_Comment = Context.WR_Comments.Where(w => w.WeeklyReportID == cWeeklyReport.ID && w.SectionID == SectionID).FirstOrDefault();
            bool IS_NEW = true;
            if (WR_Comment == null)
            {
                WR_Comment = new WR_Comment();
                WR_Comment.WeeklyReportID = cWeeklyReport.ID;
                WR_Comment.SectionID = SectionID;
                WR_Comment.ContractorSeen = 1;
                WR_Comment.ExecutorSeen = 0;
                IS_NEW = false;
            }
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

           
            Context.SaveChanges();
            cErrorMessage.Code = 0;
            cErrorMessage.Message = "اطلاعات شما با موفقیت در سیستم ذخیره شد.";
            return cErrorMessage;
        }

    }
}
