using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.Athuntication.AthunticationBaseTable;
using PMIS.Domain.Entities.Drill;
using PMIS.Domain.Entities.DrillBase;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Domain.Entities.WeeklyReport;
using PMIS.Domain.Entities.WellInformation;
using PMIS.Domain.Repository.Athuntication.User;
using PMIS.Infrastructure;
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.Athuntication;
using PMIS.Infrastructure.ViewModels.Drill;
using PMIS.Infrastructure.ViewModels.Synergy;
using PMIS.Infrastructure.ViewModels.WeeklyReport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.AspNetCore.Http;

namespace PMIS.Domain.Repository.WellMilestoneProgress
{
    public class RepositoryWellMilestoneProgress : IRepositoryWellMilestoneProgress
    {
        protected readonly PMISDBContext Context;

        private IHttpContextAccessor _httpContextAccessor;
        public RepositoryWellMilestoneProgress(PMISDBContext context, IHttpContextAccessor httpContextAccessor)
        {
            Context = context;
            _httpContextAccessor = httpContextAccessor;
        }



        public ErrorMessage FillDataForExecutor(Guid ProjectGUID, Guid WeeklyReportGUID)
        {
            ErrorMessage result = new ErrorMessage();


            WeeklyReport WeeklyReport = Context.WeeklyReports.Where(w => w.GUID == WeeklyReportGUID).FirstOrDefault();
            Project Project = Context.Projects.Where(w => w.GUID == ProjectGUID).FirstOrDefault();

            result.Code = 0;
            result.Message = "";

            return result;

        }


        public ErrorMessage SaveData(WellMilestoneProgressGeneral WellMilestoneProgressGeneral, string UploadFolder, string EvidencePath)
        {
            ErrorMessage result = new ErrorMessage();



            #region 0. Validation

            User CurrentUser = Context.Users.Where(w => w.GUID == WellMilestoneProgressGeneral.UserGUID).FirstOrDefault();

            if (!(CurrentUser.UserTypeID == 1 || CurrentUser.UserTypeID == 3 || CurrentUser.UserTypeID == 4
                || CurrentUser.UserTypeID == 5))
            {

                result.Code = 1;
                result.Message = "شما مجاز به ثبت اطلاعات نمی باشید.";
                return result;
            }
            int UserTypeVersion = 0;
            if (CurrentUser.UserType.Version == null)
            {
                UserTypeVersion = Context.UserTypes.Where
                        (w => w.ID == WellMilestoneProgressGeneral.ViewForUserTypeID).FirstOrDefault().Version.Value;
            }
            else
                UserTypeVersion = CurrentUser.UserType.Version.Value;

            WeeklyReport cWeeklyReport = Context.WeeklyReports.Where(w => w.GUID == WellMilestoneProgressGeneral.WeeklyReportGUID).FirstOrDefault();

            ProjectReport ProjectReport = cWeeklyReport.ProjectReports.FirstOrDefault();
            Project Project = cWeeklyReport.Project;



            RepositoryUser ruser = new RepositoryUser(Context, _httpContextAccessor);
            ErrorMessage UserCanWorkOnReport =
                    ruser.UserCanWorkOnReport(CurrentUser, Project, ProjectReport);
            if (UserCanWorkOnReport.Code != 0)
                return UserCanWorkOnReport;

            #endregion 0. Validation




            #region 1.0 Prepare Data and Save

            PMIS.Domain.Entities.Drill.WellMilestoneProgress tWellMilestoneProgress = new PMIS.Domain.Entities.Drill.WellMilestoneProgress();


            Context.WellMilestoneProgresses.RemoveRange(ProjectReport.WellMilestoneProgresses.Where(w => w.UserTypeVersion == UserTypeVersion));
            Context.SaveChanges();

            foreach (WellMilestoneProgressForGrid item in WellMilestoneProgressGeneral.WellMilestoneProgresses)
            {
                
                tWellMilestoneProgress = new PMIS.Domain.Entities.Drill.WellMilestoneProgress();


                if (item.Finish != null)
                {
                    Guid TGUID = Guid.Parse(item.MilestoneBaselineGuid);
                    WellMilestone tWM = Context.WellMilestones.Where(w => w.GUID == TGUID).FirstOrDefault();

                    tWellMilestoneProgress.EvidenceFileName = "";


                    if (item.NewDocument != null && item.NewDocument.Length > 0)
                    {
                        Directory.CreateDirectory(EvidencePath + Project.ID);

                        string p = UploadFolder + item.NewDocument;
                        string p2 = EvidencePath + Project.ID + "\\" + item.NewDocument;

                        if (System.IO.File.Exists(p))
                            System.IO.File.Move(p, p2);
                        tWellMilestoneProgress.EvidenceFileName = item.NewDocument;
                    }
                    else
                    {
                        if (item.SavedDocument != null && item.SavedDocument.Length > 0)
                        {
                            tWellMilestoneProgress.EvidenceFileName = item.SavedDocument;
                        }
                    }


                    tWellMilestoneProgress.Finish = item.Finish;
                    tWellMilestoneProgress.ShamsiFinish = MyType.CPersian(item.Finish);

                    tWellMilestoneProgress.GUID = System.Guid.NewGuid();
                    tWellMilestoneProgress.ProjectReportID = cWeeklyReport.ID;
                    tWellMilestoneProgress.WellMilestoneID = tWM.ID;

                    tWellMilestoneProgress.EvidencePath = EvidencePath + "\\" + Project.ID;

                    if (item.Finish <= ProjectReport.EffectiveReportDate)
                        tWellMilestoneProgress.isForecast = false;
                    else
                        tWellMilestoneProgress.isForecast = true;

                    tWellMilestoneProgress.UserTypeVersion = UserTypeVersion;
                    ProjectReport.WellMilestoneProgresses.Add(tWellMilestoneProgress);
                }
            }

            List<string> NewFiles = ProjectReport.WellMilestoneProgresses.Where(w => w.EvidenceFileName != null && w.EvidenceFileName.Length > 0)
                    .Select(s => EvidencePath + Project.ID + "\\" + s.EvidenceFileName).Distinct().ToList();

            List<string> StoredFile = new List<string>();
            if (Directory.Exists(EvidencePath + Project.ID))
                StoredFile = Directory.GetFiles(EvidencePath + Project.ID).Where
                    (w => w.StartsWith(EvidencePath + Project.ID + "\\"
                    + cWeeklyReport.WeekNo.ToString()
                    + "_" + UserTypeVersion.ToString() + "_")).ToList();


            foreach (string s in StoredFile)
            {
                if (NewFiles.Contains(s) == false)
                {
                    System.IO.File.Delete(s);
                }
            }

            int SectionID = 9;

            WR_Comment WR_Comment = Context.WR_Comments.Where(w =>
                                w.WeeklyReportID == cWeeklyReport.ID
                            && w.SectionID == SectionID).FirstOrDefault();
            bool WR_Commentexists = true;
            if (WR_Comment == null)
            {
                WR_Comment = new WR_Comment();
                WR_Comment.WeeklyReportID = cWeeklyReport.ID;
                WR_Comment.SectionID = SectionID;
                WR_Comment.ContractorSeen = 1;
                WR_Comment.ExecutorSeen = 0;
                WR_Commentexists = false;
            }

            switch (WellMilestoneProgressGeneral.ViewForUserTypeID)
            {
                case 4:
                    WR_Comment.ContractorComment = WellMilestoneProgressGeneral.Comment;
                    break;
                case 3:
                    WR_Comment.ExecutorComment = WellMilestoneProgressGeneral.Comment;
                    break;
                case 5:
                    WR_Comment.MCComment = WellMilestoneProgressGeneral.Comment;
                    break;
            }

            if (WR_Commentexists == false)
                Context.WR_Comments.Add(WR_Comment);

            Context.SaveChanges();
            #endregion 1.0 Prepare Data and Save




            result.Code = 0;
            result.Message = "اطلاعات شما با موفقیت در سیستم ذخیره شد.";

            return result;
        }





        public List<ViewProjectMilestonHistory> ShowHistory(
            Guid WellMilestionGUID,
            int _UserTypeID)
        {
            int Userversion = Context.UserTypes.Where(w => w.ID == _UserTypeID).FirstOrDefault().Version.Value;


            List<ViewProjectMilestonHistory> l = new List<ViewProjectMilestonHistory>();

            WellMilestone TWellMilestone = Context.WellMilestones.Where(x => x.GUID == WellMilestionGUID).FirstOrDefault();
            if (TWellMilestone == null)
                return null;

            int ProjectMilestoneID = TWellMilestone.ID;

            var q1 =
                (from WRPMileston in Context.WellMilestoneProgresses
                 join PReport in Context.ProjectReports on WRPMileston.ProjectReportID equals PReport.ID
                 where WRPMileston.WellMilestoneID == ProjectMilestoneID
                 && WRPMileston.UserTypeVersion == Userversion
                 select new ViewProjectMilestonHistory()
                 {
                     ReportNO = PReport.ReportNO,
                     BaselineFinish = PReport.EffectiveReportDate,
                     BaselineShamsiFinish = PReport.EffectiveReportShamsiDate,


                     DateISForecast = WRPMileston.isForecast,


                     FinishShamsiValue = WRPMileston.ShamsiFinish,
                     FinishValue = WRPMileston.Finish
                 }).OrderBy(x => x.ReportNO);

            List<ViewProjectMilestonHistory> output_List = new List<ViewProjectMilestonHistory>();
            string LastFinishVersion = "";


            foreach (ViewProjectMilestonHistory item in q1)
            {
                if (LastFinishVersion != item.FinishShamsiValue)
                {
                    output_List.Add(item);
                    LastFinishVersion = item.FinishShamsiValue;
                }
            }


            return output_List;
        }
    }

}
