/*
 * Loads and stores weekly progress on well milestones for a project report, kept separately per
 * user type version. GetAllByProjectGUIDWeeklyReportGUID combines each milestone of the report's
 * project with its plan and with progress from this report or the latest earlier one, producing
 * grid rows. SaveData takes those rows back and replaces this report's progress for the caller's
 * version. It also moves and prunes evidence files on disk and updates the section comment before
 * a single SaveChanges. ShowHistory lists how one milestone's recorded finish changed across
 * reports.
 */
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.Athuntication.AthunticationBaseTable;
using PMIS.Domain.Entities.Drill;
using PMIS.Domain.Entities.DrillBase;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Domain.Entities.WeeklyReport;
using PMIS.Domain.Repository.Athuntication.User;
using PMIS.Infrastructure;
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.Athuntication;
using PMIS.Infrastructure.ViewModels.Drill;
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

        /// <summary>
        /// Used only to build the RepositoryUser that checks whether the current user may work on
        /// the report.
        /// </summary>
        private IHttpContextAccessor _httpContextAccessor;
        public RepositoryWellMilestoneProgress(PMISDBContext context, IHttpContextAccessor httpContextAccessor)
        {
            Context = context;
            _httpContextAccessor = httpContextAccessor;
        }



        public WellMilestoneProgressGeneral GetAllByProjectGUIDWeeklyReportGUID(FilterWellMilestoneProgress FilterWellMilestoneProgress, String DownloadURL, String PreviewDownloadURL)
        {
            // Progress rows are stored per user type version; a missing user type or a null
            // version falls back to version 1.
            int UserTypeVersion = Context.UserTypes.Where(w => w.ID == FilterWellMilestoneProgress.ViewForUserTypeID).Select(s => s.Version).FirstOrDefault() ?? 1;

            Entities.WeeklyReport.WeeklyReport cWeeklyReport = Context.WeeklyReports.Where(w => w.GUID == FilterWellMilestoneProgress.WeeklyReportGUID).FirstOrDefault();
            // Only the first project report of the weekly report is used. Its ReportNO bounds
            // which progress is visible, and its ID marks progress as current.
            ProjectReport ProjectReport = cWeeklyReport.ProjectReports.FirstOrDefault();
            Project Project = cWeeklyReport.Project;
            // The report's own replan wins; otherwise the project's active replan with the highest
            // WpBaselineNo is used. With neither, ID 0 is used, which selects only plans whose
            // ProjectReplanID is 0.
            ProjectReplan ProjectReplan = ProjectReport.ProjectReplan ?? Context.ProjectReplans.Where(w => w.ProjectID == Project.ID && w.isActive).OrderByDescending(o => o.WpBaselineNo).FirstOrDefault();
            int ProjectReplanID = ProjectReplan == null ? 0 : ProjectReplan.ID;

            // A category ID of 0 turns the category filter off; any other value keeps only
            // milestone types in that category. Sorting by well name, then type row order, runs in
            // memory.
            var WellMilestones = (from WellMilestone in Context.WellMilestones
                                  join Well in Context.Wells on WellMilestone.WellID equals Well.ID
                                  join WellMilestoneType in Context.WellMilestoneTypes on WellMilestone.WellMilestoneTypeID equals WellMilestoneType.ID
                                  where Well.WorkPackage.ProjectID == Project.ID
                                  && (FilterWellMilestoneProgress.WellMilestoneTypeCategoryID == 0 || WellMilestoneType.WellDrillingStatusCategoryID == FilterWellMilestoneProgress.WellMilestoneTypeCategoryID)
                                  select new
                                  {
                                      WellMilestoneID = WellMilestone.ID,
                                      WellMilestoneGUID = WellMilestone.GUID,
                                      WellMilestoneTypeID = WellMilestoneType.ID,
                                      WellMilestoneName = WellMilestoneType.Name,
                                      WellMilestoneTypeDescription = WellMilestoneType.Description,
                                      RowOrder = WellMilestoneType.RowOrder,
                                      WellMilestoneTypeCategoryID = WellMilestoneType.WellDrillingStatusCategoryID,
                                      WellMilestoneTypeCategoryName = WellMilestoneType.WellDrillingStatusCategory.Name,
                                      WellGUID = Well.GUID,
                                      WellName = Well.Name
                                  }).ToList().OrderBy(o => o.WellName).ThenBy(o => o.RowOrder).ToList();
            List<int> WellMilestoneIDs = WellMilestones.Select(s => s.WellMilestoneID).ToList();

            var WellMilestonePlans = Context.WellMilestonePlans.Where(w => w.ProjectReplanID == ProjectReplanID && WellMilestoneIDs.Contains(w.WellMilestoneID)).ToList();
            // Progress for this report and all earlier reports of the project is loaded at once,
            // limited to the viewer's version. The loop below can then pick current and previous
            // values without further queries.
            var WellMilestoneProgresses = (from WellMilestoneProgress in Context.WellMilestoneProgresses
                                           join PReport in Context.ProjectReports on WellMilestoneProgress.ProjectReportID equals PReport.ID
                                           where PReport.ProjectID == Project.ID
                                           && PReport.ReportNO <= ProjectReport.ReportNO
                                           && WellMilestoneProgress.UserTypeVersion == UserTypeVersion
                                           && WellMilestoneIDs.Contains(WellMilestoneProgress.WellMilestoneID)
                                           select new
                                           {
                                               WellMilestoneProgress.GUID,
                                               WellMilestoneProgress.WellMilestoneID,
                                               WellMilestoneProgress.ProjectReportID,
                                               PReport.ReportNO,
                                               WellMilestoneProgress.Finish,
                                               WellMilestoneProgress.ShamsiFinish,
                                               WellMilestoneProgress.EvidenceFileName,
                                               WellMilestoneProgress.isForecast
                                           }).ToList();

            WellMilestoneProgressGeneral result = new WellMilestoneProgressGeneral();
            result.ViewForUserTypeID = FilterWellMilestoneProgress.ViewForUserTypeID;
            result.UserGUID = FilterWellMilestoneProgress.UserGUID;
            result.WeeklyReportGUID = FilterWellMilestoneProgress.WeeklyReportGUID;
            // Whether the week is closed comes from RepositoryProject for the same report and
            // user.
            result.WeekIsClose = new PMIS.Domain.Repository.ProjectInfo.RepositoryProject(Context).CheckWeekIsClosed(Project.GUID.Value, ProjectReport.ID, FilterWellMilestoneProgress.UserGUID);
            result.WellMilestoneProgresses = new List<WellMilestoneProgressForGrid>();

            foreach (var item in WellMilestones)
            {
                // The current report's own progress takes precedence; otherwise the row shows
                // progress from the highest earlier ReportNO. IsDone looks only at that earlier
                // progress, so a milestone is done once a previous report recorded it as not a
                // forecast, whatever the current report says.
                var tWellMilestonePlan = WellMilestonePlans.Where(w => w.WellMilestoneID == item.WellMilestoneID).FirstOrDefault();
                var tCurrentProgress = WellMilestoneProgresses.Where(w => w.WellMilestoneID == item.WellMilestoneID && w.ProjectReportID == ProjectReport.ID).FirstOrDefault();
                var tLastProgress = WellMilestoneProgresses.Where(w => w.WellMilestoneID == item.WellMilestoneID && w.ReportNO < ProjectReport.ReportNO).OrderByDescending(o => o.ReportNO).FirstOrDefault();
                var tProgress = tCurrentProgress ?? tLastProgress;
                bool IsDone = tLastProgress != null && tLastProgress.isForecast == false;

                // When ShowAll is off and ToDate is given, a milestone with no progress is hidden
                // if its planned ShamsiFinish sorts after ToDate by string.Compare. Milestones
                // with progress, or without a plan, are never hidden by this test.
                if (!FilterWellMilestoneProgress.ShowAll && FilterWellMilestoneProgress.ToDate != null && FilterWellMilestoneProgress.ToDate.Length > 0
                    && tProgress == null && tWellMilestonePlan != null && string.Compare(tWellMilestonePlan.ShamsiFinish, FilterWellMilestoneProgress.ToDate) > 0)
                    continue;

                // The evidence link is DownloadURL + project ID + "/" + file name; for project 7
                // and file x.pdf that is DownloadURL followed by 7/x.pdf. With no file, the link
                // is empty.
                string SavedDocument = tProgress == null ? "" : tProgress.EvidenceFileName;
                string SavedDownloadURL = SavedDocument != null && SavedDocument.Length > 0 ? DownloadURL + Project.ID + "/" + SavedDocument : "";
                // GUID comes only from the current report's progress, so a value inherited from an
                // earlier report shows an empty GUID. ActualFinish is set only for non-forecast
                // progress. NotStarted marks milestones with no progress in this or any earlier
                // report.
                result.WellMilestoneProgresses.Add(new WellMilestoneProgressForGrid()
                {
                    GUID = tCurrentProgress == null ? "" : tCurrentProgress.GUID.ToString(),
                    MilestoneBaselineGuid = item.WellMilestoneGUID.ToString(),
                    WellMilestoneID = item.WellMilestoneID,
                    WellMilestoneName = item.WellMilestoneName,
                    BaselineFinish = tWellMilestonePlan == null ? null : tWellMilestonePlan.Finish,
                    BaselineShamsiFinish = tWellMilestonePlan == null ? null : tWellMilestonePlan.ShamsiFinish,
                    Finish = tProgress == null ? null : tProgress.Finish,
                    ShamsiFinish = tProgress == null ? null : tProgress.ShamsiFinish,
                    ActualFinish = tProgress != null && tProgress.isForecast == false ? tProgress.ShamsiFinish : null,
                    SavedDocument = SavedDocument,
                    NewDocument = "",
                    IsDone = IsDone,
                    NewDownloadURL = PreviewDownloadURL,
                    SavedDownloadURL = SavedDownloadURL,
                    FinalDownloadURL = SavedDownloadURL,
                    NotStarted = tProgress == null,
                    WellMilestoneTypeCategoryID = item.WellMilestoneTypeCategoryID,
                    WellMilestoneTypeCategoryName = item.WellMilestoneTypeCategoryName,
                    WellName = item.WellName,
                    WellGUID = item.WellGUID,
                    RowOrder = item.RowOrder,
                    WellMilestoneTypeID = item.WellMilestoneTypeID,
                    WellMilestonGUID = item.WellMilestoneGUID,
                    WellMilestoneTypeDescription = item.WellMilestoneTypeDescription
                });
            }

            return result;
        }

        public ErrorMessage FillDataForExecutor(Guid ProjectGUID, Guid WeeklyReportGUID)
        {
            ErrorMessage result = new ErrorMessage();


            Entities.WeeklyReport.WeeklyReport WeeklyReport = Context.WeeklyReports.Where(w => w.GUID == WeeklyReportGUID).FirstOrDefault();
            Project Project = Context.Projects.Where(w => w.GUID == ProjectGUID).FirstOrDefault();

            result.Code = 0;
            result.Message = "";

            return result;

        }


        /// <summary>
        /// Validates the caller, then replaces this report's progress rows for the caller's version
        /// and updates the section comment, committing both in one SaveChanges. Evidence files are
        /// moved and pruned on disk before that call. Returns code 0 on success, 1 for a disallowed
        /// user type, or the code from the report access check.
        /// </summary>
        public ErrorMessage SaveData(WellMilestoneProgressGeneral WellMilestoneProgressGeneral, string UploadFolder, string EvidencePath)
        {
            ErrorMessage result = new ErrorMessage();



            #region 0. Validation

            User CurrentUser = Context.Users.Where(w => w.GUID == WellMilestoneProgressGeneral.UserGUID).FirstOrDefault();

            // Only users whose UserTypeID is 1, 3, 4 or 5 may save; any other type returns code 1
            // and nothing is changed.
            if (!(CurrentUser.UserTypeID == 1 || CurrentUser.UserTypeID == 3 || CurrentUser.UserTypeID == 4
                || CurrentUser.UserTypeID == 5))
            {

                result.Code = 1;
                result.Message = "شما مجاز به ثبت اطلاعات نمی باشید.";
                return result;
            }
            int UserTypeVersion = 0;
            // A user type without a version borrows the version of the type being viewed,
            // ViewForUserTypeID, which is also the version the grid was loaded with.
            if (CurrentUser.UserType.Version == null)
            {
                UserTypeVersion = Context.UserTypes.Where
                        (w => w.ID == WellMilestoneProgressGeneral.ViewForUserTypeID).FirstOrDefault().Version.Value;
            }
            else
                UserTypeVersion = CurrentUser.UserType.Version.Value;

            Entities.WeeklyReport.WeeklyReport cWeeklyReport = Context.WeeklyReports.Where(w => w.GUID == WellMilestoneProgressGeneral.WeeklyReportGUID).FirstOrDefault();

            ProjectReport ProjectReport = cWeeklyReport.ProjectReports.FirstOrDefault();
            Project Project = cWeeklyReport.Project;



            RepositoryUser ruser = new RepositoryUser(Context, _httpContextAccessor);
            // A non-zero code from the access check is returned unchanged before any data or file
            // is touched.
            ErrorMessage UserCanWorkOnReport =
                    ruser.UserCanWorkOnReport(CurrentUser, Project, ProjectReport);
            if (UserCanWorkOnReport.Code != 0)
                return UserCanWorkOnReport;

            #endregion 0. Validation




            #region 1.0 Prepare Data and Save

            PMIS.Domain.Entities.Drill.WellMilestoneProgress tWellMilestoneProgress = new PMIS.Domain.Entities.Drill.WellMilestoneProgress();


            // All of this report's progress for this version is removed first and then rebuilt
            // from the submitted rows. A row submitted without Finish therefore ends up with no
            // progress at all, while rows of other versions stay.
            Context.WellMilestoneProgresses.RemoveRange(ProjectReport.WellMilestoneProgresses.Where(w => w.UserTypeVersion == UserTypeVersion));

            foreach (WellMilestoneProgressForGrid item in WellMilestoneProgressGeneral.WellMilestoneProgresses)
            {
                
                tWellMilestoneProgress = new PMIS.Domain.Entities.Drill.WellMilestoneProgress();


                // Each row with a Finish creates a fresh progress entity with a new GUID; the
                // submitted GUID is not reused.
                if (item.Finish != null)
                {
                    Guid TGUID = Guid.Parse(item.MilestoneBaselineGuid);
                    WellMilestone tWM = Context.WellMilestones.Where(w => w.GUID == TGUID).FirstOrDefault();

                    tWellMilestoneProgress.EvidenceFileName = "";


                    // A new upload is moved from UploadFolder into the project's evidence folder,
                    // keeping only the file name part. If the uploaded file is not there, the name
                    // is still recorded. Without a new upload, the previously saved file name is
                    // carried over.
                    if (item.NewDocument != null && item.NewDocument.Length > 0)
                    {
                        Directory.CreateDirectory(EvidencePath + Project.ID);

                        string newDocument = Path.GetFileName(item.NewDocument);
                        string p = UploadFolder + newDocument;
                        string p2 = EvidencePath + Project.ID + "/" + newDocument;

                        if (System.IO.File.Exists(p))
                            System.IO.File.Move(p, p2);
                        tWellMilestoneProgress.EvidenceFileName = newDocument;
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

                    tWellMilestoneProgress.EvidencePath = EvidencePath + "/" + Project.ID;

                    // A finish on or before the report's effective date counts as actual, and a
                    // later one as a forecast. This flag also decides IsDone and ActualFinish when
                    // the grid is loaded again.
                    if (item.Finish <= ProjectReport.EffectiveReportDate)
                        tWellMilestoneProgress.isForecast = false;
                    else
                        tWellMilestoneProgress.isForecast = true;

                    tWellMilestoneProgress.UserTypeVersion = UserTypeVersion;
                    ProjectReport.WellMilestoneProgresses.Add(tWellMilestoneProgress);
                }
            }

            // Entries marked Deleted by the RemoveRange above are skipped, so NewFiles holds only
            // paths referenced by rows being kept or added, built the same way as the move target.
            List<string> NewFiles = ProjectReport.WellMilestoneProgresses.Where(w => Context.Entry(w).State != Microsoft.EntityFrameworkCore.EntityState.Deleted && w.EvidenceFileName != null && w.EvidenceFileName.Length > 0)
                    .Select(s => EvidencePath + Project.ID + "/" + s.EvidenceFileName).Distinct().ToList();

            List<string> StoredFile = new List<string>();
            // Only files whose names start with WeekNo, then UserTypeVersion, are candidates; for
            // week 12 and version 2 the prefix is 12_2_. Any such file no longer referenced is
            // deleted, while files of other weeks or versions are left alone.
            if (Directory.Exists(EvidencePath + Project.ID))
                StoredFile = Directory.GetFiles(EvidencePath + Project.ID).Where
                    (w => w.StartsWith(EvidencePath + Project.ID + "/"
                    + cWeeklyReport.WeekNo.ToString()
                    + "_" + UserTypeVersion.ToString() + "_")).ToList();


            foreach (string s in StoredFile)
            {
                if (NewFiles.Contains(s) == false)
                {
                    System.IO.File.Delete(s);
                }
            }

            // The comment row is keyed by weekly report and section 9. A new row starts with
            // ContractorSeen 1 and ExecutorSeen 0.
            int SectionID = 9;

            Entities.WeeklyReport.WR_Comment WR_Comment = Context.WR_Comments.Where(w =>
                                w.WeeklyReportID == cWeeklyReport.ID
                            && w.SectionID == SectionID).FirstOrDefault();
            bool WR_Commentexists = true;
            if (WR_Comment == null)
            {
                WR_Comment = new Entities.WeeklyReport.WR_Comment();
                WR_Comment.WeeklyReportID = cWeeklyReport.ID;
                WR_Comment.SectionID = SectionID;
                WR_Comment.ContractorSeen = 1;
                WR_Comment.ExecutorSeen = 0;
                WR_Commentexists = false;
            }

            // View type 4 writes ContractorComment, 3 writes ExecutorComment and 5 writes
            // MCComment. Any other value leaves all three unchanged, though a missing comment row
            // is still created.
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

            // Commits the removals, the new progress rows and the comment together.
            Context.SaveChanges();
            #endregion 1.0 Prepare Data and Save




            result.Code = 0;
            result.Message = "اطلاعات شما با موفقیت در سیستم ذخیره شد.";

            return result;
        }





        /// <summary>
        /// Returns null for an unknown milestone GUID. Otherwise it reads that milestone's progress
        /// under the view type's version, defaulting to 1, in ReportNO order. The Baseline fields
        /// carry the report's effective date, not a plan.
        /// </summary>
        public List<ViewProjectMilestonHistory> ShowHistory(
            Guid WellMilestionGUID,
            int _UserTypeID)
        {
            int Userversion = Context.UserTypes.Where(w => w.ID == _UserTypeID).Select(s => s.Version).FirstOrDefault() ?? 1;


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


            // Consecutive reports with the same ShamsiFinish collapse to the first of the run, so
            // only changes are listed; finish values A, A, B, B, A yield A, B, A.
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
