/*
 * Reads and writes the milestone entries of weekly project reports through the shared
 * PMISDBContext, one set of entries per user-type version. FillDataForExecutor copies the entries
 * of the highest-flow-level version that has data into new version-1 entries on a report. It adds
 * them to the tracked collection without saving. GetAllByProjectGUIDWeeklyReportGUID builds grid
 * rows from the active milestones of one baseline, taking each milestone's values from this week's
 * entry or the latest earlier one. SaveData replaces one version's entries, moves uploaded
 * evidence files, prunes unreferenced files and stores the section comment in one SaveChanges
 * call, and ShowHistory lists how a milestone's finish date changed from report to report.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.Athuntication.AthunticationBaseTable;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Domain.Entities.WeeklyReport;
using PMIS.Infrastructure;
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.WeeklyReport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PMIS.Domain.Repository.WR_ProjectMilestone
{
    /// <summary>
    /// Every method queries and mutates the same context, so entities added or removed by one call
    /// stay tracked until SaveChanges runs on that context.
    /// </summary>
    public class RepositoryWR_ProjectMilestone : IRepositoryWR_ProjectMilestone
    {
        #region Constructor

        protected readonly PMISDBContext Context;
        /// <summary>
        /// Used only to build the RepositoryUser that checks report permissions in SaveData.
        /// </summary>
        private IHttpContextAccessor _httpContextAccessor;

        public RepositoryWR_ProjectMilestone(PMISDBContext context, IHttpContextAccessor httpContextAccessor)
        {
            Context = context;
            _httpContextAccessor = httpContextAccessor;
        }

        #endregion Constructor

        #region Get Milestone for Report

        public ErrorMessage FillDataForExecutor(Guid ProjectGUID, Guid WeeklyReportGUID, bool PastPeriod = false)
        {
            ErrorMessage ErrorMessage = new ErrorMessage();

            Entities.WeeklyReport.WeeklyReport WeeklyReport = Context.WeeklyReports.Where(w => w.GUID == WeeklyReportGUID).FirstOrDefault();
            if (WeeklyReport != null)
            {
                // With PastPeriod the source becomes the previous week's report of the same
                // project; the week number is clamped so week 1 looks at week 1 itself, while week
                // 5 looks at week 4.
                if (PastPeriod)
                {
                    int _LastWeekNoThisPeriod = WeeklyReport.WeekNo - 1;
                    if (_LastWeekNoThisPeriod <= 0)
                        _LastWeekNoThisPeriod = 1;
                    int _ProjectThisPeriod = WeeklyReport.ProjectID;
                    WeeklyReport = Context.WeeklyReports.Where(w => w.ProjectID == _ProjectThisPeriod && w.WeekNo == _LastWeekNoThisPeriod).FirstOrDefault();
                    // Code 11 is the same result returned when no version has data, so callers
                    // cannot tell a missing earlier week from an empty one.
                    if (WeeklyReport == null)
                        return new ErrorMessage() { Code = 11, Message = "هیچ اطلاعاتی وجود ندارد" };
                }
            }

            Project Project = Context.Projects.Where(w => w.GUID == ProjectGUID).FirstOrDefault();
            // Schedules are limited to the project's current report period type and sorted by
            // FlowLevel descending, so the loop below tries the highest flow level first.
            var ProjectUserTypeSchedules = (
                 from ProjectUserTypeSchedule in Context.ProjectUserTypeSchedules
                 join UserType in Context.UserTypes on ProjectUserTypeSchedule.UserTypeID equals UserType.ID

                 where ProjectUserTypeSchedule.ProjectID == Project.ID
                 where ProjectUserTypeSchedule.ReportPeriodTypeID == Project.ReportPeriodTypeID
                 select new
                 {
                     ProjectUserTypeSchedule.FinalApproved,
                     UserType.Version,
                     ProjectUserTypeSchedule.UserTypeID,
                     ProjectUserTypeSchedule.FlowLevel
                 }).OrderByDescending(o => o.FlowLevel).ToList();

            // Null when no schedule is final-approved; the check below then looks for entries
            // whose MilestoneVersion is null.
            int? FinalApprovedVersion = ProjectUserTypeSchedules.Where(w => w.FinalApproved == true).Select(w => w.Version).FirstOrDefault();
            // In the PastPeriod case this check, and the search below, run against the earlier
            // week's entries, not the requested report's.
            if (WeeklyReport.WR_ProjectMilestones.Where(w => w.MilestoneVersion == FinalApprovedVersion).Count() > 0)
            {
                return new ErrorMessage()
                {
                    Code = 10,
                    Message = "اطلاعات مجری وجود دارد"
                };
            }

            // -1 marks that no schedule version has any entries on the report.
            int VersionForDuplicate = -1;
            foreach (var ProjectUserTypeSchedule in ProjectUserTypeSchedules)
            {
                if (WeeklyReport.WR_ProjectMilestones.Where(w => w.MilestoneVersion == ProjectUserTypeSchedule.Version).Count() > 0)
                {
                    VersionForDuplicate = ProjectUserTypeSchedule.Version.Value;
                    break;
                }
            }
            if (VersionForDuplicate == -1)
            {
                return new ErrorMessage()
                {
                    Code = 11,
                    Message = "هیچ اطلاعاتی وجود ندارد"
                };
            }

            List<PMIS.Domain.Entities.WeeklyReport.WR_ProjectMilestone> NewWR_ProjectMilestones = new List<PMIS.Domain.Entities.WeeklyReport.WR_ProjectMilestone>();
            // Each copy gets a fresh GUID and MilestoneVersion 1 and keeps dates, evidence and
            // milestone link. Copies are built into a list first, so the report's collection is
            // not modified while it is being enumerated.
            foreach (PMIS.Domain.Entities.WeeklyReport.WR_ProjectMilestone WR_ProjectMilestone in WeeklyReport.WR_ProjectMilestones.Where(w => w.MilestoneVersion == VersionForDuplicate))
            {
                NewWR_ProjectMilestones.Add(new PMIS.Domain.Entities.WeeklyReport.WR_ProjectMilestone()
                {
                    ActualFinish = WR_ProjectMilestone.ActualFinish,
                    ActualShmasiFinish = WR_ProjectMilestone.ActualShmasiFinish,
                    EvidenceFileName = WR_ProjectMilestone.EvidenceFileName,
                    EvidencePath = WR_ProjectMilestone.EvidencePath,
                    ForecastFinish = WR_ProjectMilestone.ForecastFinish,
                    ForecastShamsiFinish = WR_ProjectMilestone.ForecastShamsiFinish,
                    GUID = Guid.NewGuid(),
                    MilestoneVersion = 1,
                    ProjectMilestoneID = WR_ProjectMilestone.ProjectMilestoneID,
                    WeeklyReportID = WR_ProjectMilestone.WeeklyReportID,
                });
            }

            // Reloads the requested report because, with PastPeriod, the variable currently holds
            // the earlier week's report; the copies must be attached to the requested one.
            WeeklyReport = Context.WeeklyReports.Where(w => w.GUID == WeeklyReportGUID).FirstOrDefault();

            foreach (PMIS.Domain.Entities.WeeklyReport.WR_ProjectMilestone WR_ProjectMilestone in NewWR_ProjectMilestones)
            {
                WeeklyReport.WR_ProjectMilestones.Add(WR_ProjectMilestone);
            }

            // Code 0 means copies were added to the tracked collection; nothing is written until
            // SaveChanges runs on this context.
            return new ErrorMessage()
            {
                Code = 0,
                Message = ""
            };
        }

        public WR_ProjectMilestoneGeneral GetAllByProjectGUIDWeeklyReportGUID(FilterWR_ProjectMilestone FilterWR_ProjectMilestone, string EvidenceDownloadURL, string PreviewDownloadURL)
        {
            User User = Context.Users.Where(w => w.GUID == FilterWR_ProjectMilestone.UserGUID).FirstOrDefault();
            if (User == null)
            {
                return null;
            }
            // The viewer's version falls back to 1 when the user type is missing or has no
            // version.
            int UserTypeVersion = Context.UserTypes.Where(w => w.ID == FilterWR_ProjectMilestone.ViewForUserTypeID).Select(s => s.Version).FirstOrDefault() ?? 1;

            Project Project = Context.Projects.Where(w => w.GUID == FilterWR_ProjectMilestone.ProjectGUID).FirstOrDefault();
            Entities.WeeklyReport.WeeklyReport WeeklyReport = Context.WeeklyReports.Where(w => w.GUID == FilterWR_ProjectMilestone.WeeklyReportGUID).FirstOrDefault();
            ProjectReport ProjectReport = WeeklyReport.ProjectReports.FirstOrDefault();
            // Uses the replan attached to the report's first ProjectReport; otherwise the highest
            // WpBaselineNo among the project's active replans, which is 0 when there are none.
            int BaselineNo = ProjectReport.ProjectReplan != null ? ProjectReport.ProjectReplan.WpBaselineNo
                : Context.ProjectReplans.Where(w => w.ProjectID == Project.ID && w.isActive == true).Select(s => s.WpBaselineNo).OrderByDescending(o => o).FirstOrDefault();

            // Milestones whose disabled flag is null or false are kept. Each one is paired with
            // its baseline row for BaselineNo and ordered by category, subcategory, then baseline
            // finish.
            var ProjectMilestones = (
                 from ProjectMilestone in Context.ProjectMilestones
                 join MilestoneBaseline in Context.MilestoneBaselines on ProjectMilestone.ID equals MilestoneBaseline.ProjectMilestoneID

                 where ProjectMilestone.ProjectID == Project.ID && ProjectMilestone.ProjectMilestoneDisabled != true
                 where MilestoneBaseline.BaselineNo == BaselineNo
                 select new
                 {
                     ProjectMilestone.ID,
                     ProjectMilestone.GUID,
                     ProjectMilestone.MilestoneTitle,
                     MilestoneCategoryID = (int?)ProjectMilestone.MilestoneType.MilestoneSubCategory.MilestoneCategoryID,
                     MilestoneCategoryName = ProjectMilestone.MilestoneType.MilestoneSubCategory.MilestoneCategory.Name,
                     MilestoneSubCategoryID = (int?)ProjectMilestone.MilestoneType.MilestoneSubCategoryID,
                     MilestoneSubCategoryName = ProjectMilestone.MilestoneType.MilestoneSubCategory.Name,
                     MilestoneTypeName = ProjectMilestone.MilestoneType.Name,
                     ProjectMilestone.MilestoneType.MilestoneTypeEnglishName,
                     MilestoneBaseline.BaselineFinish,
                     MilestoneBaseline.BaselineShamsiFinish
                 }).OrderBy(o => o.MilestoneCategoryID).ThenBy(o => o.MilestoneSubCategoryID).ThenBy(o => o.BaselineFinish).ToList();

            // Loads into memory every entry of the viewer's version for this project up to and
            // including the current week, tagged with its week number, so the loop below filters
            // locally.
            var WR_ProjectMilestones = Context.WR_ProjectMilestones
                .Where(w => w.WeeklyReport.ProjectID == Project.ID && w.WeeklyReport.WeekNo <= WeeklyReport.WeekNo && w.MilestoneVersion == UserTypeVersion)
                .Select(s => new { WR_ProjectMilestone = s, s.WeeklyReport.WeekNo })
                .ToList();

            List<WR_ProjectMilestoneForGrid> WR_ProjectMilestoneForGrids = new List<WR_ProjectMilestoneForGrid>();
            foreach (var ProjectMilestone in ProjectMilestones)
            {
                // For example, with entries in weeks 3 and 7 and current week 9, Current is null
                // and Previous is the week-7 entry; Source then takes the week-7 values.
                PMIS.Domain.Entities.WeeklyReport.WR_ProjectMilestone Current = WR_ProjectMilestones.Where(w => w.WeekNo == WeeklyReport.WeekNo && w.WR_ProjectMilestone.ProjectMilestoneID == ProjectMilestone.ID).Select(s => s.WR_ProjectMilestone).FirstOrDefault();
                PMIS.Domain.Entities.WeeklyReport.WR_ProjectMilestone Previous = WR_ProjectMilestones.Where(w => w.WeekNo < WeeklyReport.WeekNo && w.WR_ProjectMilestone.ProjectMilestoneID == ProjectMilestone.ID).OrderByDescending(o => o.WeekNo).Select(s => s.WR_ProjectMilestone).FirstOrDefault();
                PMIS.Domain.Entities.WeeklyReport.WR_ProjectMilestone Source = Current ?? Previous;

                // Unless ShowAll is set, a milestone with no entry up to this week is hidden when
                // its Shamsi baseline finish sorts after ToDate. The comparison is textual via
                // string.Compare, not on parsed dates.
                if (!FilterWR_ProjectMilestone.ShowAll && FilterWR_ProjectMilestone.ToDate != null && FilterWR_ProjectMilestone.ToDate.Length > 0
                    && Source == null && string.Compare(ProjectMilestone.BaselineShamsiFinish, FilterWR_ProjectMilestone.ToDate) > 0)
                {
                    continue;
                }

                string SavedDocument = Source != null ? Source.EvidenceFileName : "";
                // The link is EvidenceDownloadURL + project ID + "/" + file name, or empty when
                // Source has no file.
                string SavedDownloadURL = (SavedDocument != null && SavedDocument.Length > 0) ? EvidenceDownloadURL + Project.ID.ToString() + "/" + SavedDocument : "";
                // GUID stays empty unless this week has its own entry. MilestoneBaselineGuid
                // carries the project milestone GUID, which SaveData parses to find the milestone.
                // Finish prefers the actual date over the forecast. IsDone means an earlier week
                // already recorded an actual finish, and SaveData skips such rows. NotStarted
                // means no entry exists in any week so far.
                WR_ProjectMilestoneForGrids.Add(new WR_ProjectMilestoneForGrid()
                {
                    GUID = Current != null ? Current.GUID.ToString() : "",
                    ProjectMilestoneGUID = ProjectMilestone.GUID.ToString(),
                    MilestoneBaselineGuid = ProjectMilestone.GUID.ToString(),
                    MilestoneCategoryID = ProjectMilestone.MilestoneCategoryID ?? 0,
                    MilestoneCategoryName = ProjectMilestone.MilestoneCategoryName,
                    MilestoneSubCategoryID = ProjectMilestone.MilestoneSubCategoryID ?? 0,
                    MilestoneSubCategoryName = ProjectMilestone.MilestoneSubCategoryName,
                    MilestoneTypeName = ProjectMilestone.MilestoneTypeName,
                    MilestoneTypeEnglishName = ProjectMilestone.MilestoneTypeEnglishName,
                    ProjectMilestoneID = ProjectMilestone.ID,
                    MilestoneTitle = ProjectMilestone.MilestoneTitle,
                    BaselineFinish = ProjectMilestone.BaselineFinish,
                    BaselineShamsiFinish = ProjectMilestone.BaselineShamsiFinish,
                    Finish = Source != null ? (Source.ActualFinish ?? Source.ForecastFinish) : null,
                    ShamsiFinish = Source != null ? (Source.ActualShmasiFinish ?? Source.ForecastShamsiFinish) : null,
                    ActualFinish = Source != null ? Source.ActualShmasiFinish : null,
                    SavedDocument = SavedDocument,
                    NewDocument = "",
                    IsDone = Previous != null && Previous.ActualFinish != null,
                    NewDownloadURL = PreviewDownloadURL,
                    SavedDownloadURL = SavedDownloadURL,
                    FinalDownloadURL = SavedDownloadURL,
                    NotStarted = Source == null
                });
            }

            return new WR_ProjectMilestoneGeneral()
            {
                ViewForUserTypeID = FilterWR_ProjectMilestone.ViewForUserTypeID,
                UserGUID = FilterWR_ProjectMilestone.UserGUID,
                WeeklyReportGUID = FilterWR_ProjectMilestone.WeeklyReportGUID,
                WeekIsClose = new PMIS.Domain.Repository.ProjectInfo.RepositoryProject(Context).CheckWeekIsClosed(FilterWR_ProjectMilestone.ProjectGUID, ProjectReport.ID, FilterWR_ProjectMilestone.UserGUID),
                WR_ProjectMilestones = WR_ProjectMilestoneForGrids
            };
        }

        #endregion Get Milestone for Report

        #region Save Data

        public ErrorMessage SaveData(WR_ProjectMilestoneGeneral WR_ProjectMilestoneGeneral, string UploadFolder, string EvidencePath)
        {
            ErrorMessage ErrorMessage = new ErrorMessage();
            User User = Context.Users.Where(w => w.GUID == WR_ProjectMilestoneGeneral.UserGUID).FirstOrDefault();
            // Only Admin, MC, Executor and Contractor user types may save; any other type gets
            // code 1 before anything changes.
            if (User.UserTypeID != (int)PMIS.CommonPMIS.UserTypeEnum.Admin && User.UserTypeID != (int)PMIS.CommonPMIS.UserTypeEnum.MC && User.UserTypeID != (int)PMIS.CommonPMIS.UserTypeEnum.Executor && User.UserTypeID != (int)PMIS.CommonPMIS.UserTypeEnum.Contractor)
            {
                ErrorMessage.Code = 1;
                ErrorMessage.Message = "شما مجاز به ثبت اطلاعات نمی باشید.";
                return ErrorMessage;
            }

            int UserTypeVersion = 0;
            // A user type without its own version saves under the version of the type being viewed
            // (ViewForUserTypeID).
            if (User.UserType.Version == null)
            {
                UserTypeVersion = Context.UserTypes.Where(w => w.ID == WR_ProjectMilestoneGeneral.ViewForUserTypeID).FirstOrDefault().Version.Value;
            }
            else
            {
                UserTypeVersion = User.UserType.Version.Value;
            }

            Entities.WeeklyReport.WeeklyReport cWeeklyReport = Context.WeeklyReports.Where(w => w.GUID == WR_ProjectMilestoneGeneral.WeeklyReportGUID).FirstOrDefault();
            ProjectReport ProjectReport = cWeeklyReport.ProjectReports.FirstOrDefault();

            Project cProject = cWeeklyReport.Project;

            // Any non-zero code from the permission check is returned as is, before any entries or
            // files are touched.
            ErrorMessage ErrorMessageUserCanWorkOnReport = new PMIS.Domain.Repository.Athuntication.User.RepositoryUser(Context, _httpContextAccessor).UserCanWorkOnReport(User, cProject, ProjectReport);
            if (ErrorMessageUserCanWorkOnReport.Code != 0)
            {
                return ErrorMessageUserCanWorkOnReport;
            }

            PMIS.Domain.Entities.WeeklyReport.WR_ProjectMilestone WR_ProjectMilestone = new PMIS.Domain.Entities.WeeklyReport.WR_ProjectMilestone();

            // Every entry of this version on the report is removed first. Grid rows that are
            // IsDone or have no Finish are not re-added, so they disappear from this week for this
            // version.
            Context.WR_ProjectMilestones.RemoveRange(cWeeklyReport.WR_ProjectMilestones.Where(w => w.MilestoneVersion == UserTypeVersion).ToList());
            foreach (WR_ProjectMilestoneForGrid WR_ProjectMilestoneForGrid in WR_ProjectMilestoneGeneral.WR_ProjectMilestones.Where(w => w.IsDone == false))
            {
                WR_ProjectMilestone = new PMIS.Domain.Entities.WeeklyReport.WR_ProjectMilestone();

                if (WR_ProjectMilestoneForGrid.Finish != null)
                {
                    // MilestoneBaselineGuid holds the project milestone GUID set by the grid
                    // builder.
                    Guid TGUID = Guid.Parse(WR_ProjectMilestoneForGrid.MilestoneBaselineGuid);
                    ProjectMilestone ProjectMilestone = Context.ProjectMilestones.Where(w => w.GUID == TGUID).FirstOrDefault();

                    WR_ProjectMilestone.EvidenceFileName = "";

                    if (WR_ProjectMilestoneForGrid.NewDocument != null && WR_ProjectMilestoneForGrid.NewDocument.Length > 0)
                    {
                        // GetFileName drops any directory part of the submitted name before it is
                        // combined with the upload and evidence folders.
                        WR_ProjectMilestoneForGrid.NewDocument = System.IO.Path.GetFileName(WR_ProjectMilestoneForGrid.NewDocument);
                        // Creates the project's evidence folder if needed. The upload is moved
                        // only if it exists, but its name is recorded either way.
                        System.IO.Directory.CreateDirectory(EvidencePath + cProject.ID.ToString());
                        string UploadedFile = UploadFolder + WR_ProjectMilestoneForGrid.NewDocument;
                        string NewFileName = EvidencePath + cProject.ID.ToString() + "/" + WR_ProjectMilestoneForGrid.NewDocument;
                        if (System.IO.File.Exists(UploadedFile))
                        {
                            System.IO.File.Move(UploadedFile, NewFileName);
                        }
                        WR_ProjectMilestone.EvidenceFileName = WR_ProjectMilestoneForGrid.NewDocument;
                    }
                    else if (WR_ProjectMilestoneForGrid.SavedDocument != null && WR_ProjectMilestoneForGrid.SavedDocument.Length > 0)
                    {
                        WR_ProjectMilestone.EvidenceFileName = WR_ProjectMilestoneForGrid.SavedDocument;
                    }

                    // Dates on or before the report's effective date are actual, later ones are
                    // forecasts. With an effective date of the 10th, a finish on the 8th is stored
                    // as actual and one on the 12th as forecast. A null effective date makes every
                    // date a forecast.
                    if (WR_ProjectMilestoneForGrid.Finish != null && ProjectReport.EffectiveReportDate != null && WR_ProjectMilestoneForGrid.Finish <= ProjectReport.EffectiveReportDate)
                    {
                        WR_ProjectMilestone.ActualFinish = WR_ProjectMilestoneForGrid.Finish;
                        WR_ProjectMilestone.ActualShmasiFinish = PMIS.Infrastructure.MyType.CPersian(WR_ProjectMilestoneForGrid.Finish);
                        WR_ProjectMilestone.ForecastFinish = null;
                        WR_ProjectMilestone.ForecastShamsiFinish = null;
                    }
                    else
                    {
                        WR_ProjectMilestone.ActualFinish = null;
                        WR_ProjectMilestone.ActualShmasiFinish = null;
                        WR_ProjectMilestone.ForecastFinish = WR_ProjectMilestoneForGrid.Finish;
                        WR_ProjectMilestone.ForecastShamsiFinish = PMIS.Infrastructure.MyType.CPersian(WR_ProjectMilestoneForGrid.Finish);
                    }

                    WR_ProjectMilestone.GUID = Guid.NewGuid();
                    WR_ProjectMilestone.WeeklyReportID = cWeeklyReport.ID;
                    WR_ProjectMilestone.ProjectMilestoneID = ProjectMilestone.ID;
                    WR_ProjectMilestone.EvidencePath = EvidencePath + "/" + cProject.ID.ToString();
                    // Entries are stored under the saving user's version, so each version keeps
                    // its own set per report.
                    WR_ProjectMilestone.MilestoneVersion = UserTypeVersion;
                    cWeeklyReport.WR_ProjectMilestones.Add(WR_ProjectMilestone);
                }
            }

            // Rows removed above are still in the collection but tracked as Deleted, so the state
            // check leaves them out. The remaining names, across all versions, become full paths
            // in the project folder.
            List<string> EvidencesFileName = cWeeklyReport.WR_ProjectMilestones.Where(w => Context.Entry(w).State != EntityState.Deleted && w.EvidenceFileName != null && w.EvidenceFileName.Length > 0).Select(s => EvidencePath + cProject.ID.ToString() + "/" + s.EvidenceFileName).Distinct().ToList();
            // Pruning runs only when at least one file is still referenced.
            if (EvidencesFileName.Count > 0)//وجود حداقل 1 فایل با پیشوند این هفته
            {
                // Only files named with this week's and version's prefix are candidates, e.g.
                // "12_2_" for week 12 and version 2, and any such file no longer referenced is
                // deleted.
                foreach (string FileInFolder in System.IO.Directory.GetFiles(EvidencePath + cProject.ID.ToString()).Where(w => w.StartsWith(EvidencePath + cProject.ID.ToString() + "/" + cWeeklyReport.WeekNo.ToString() + "_" + UserTypeVersion.ToString() + "_")).ToList())
                {
                    if (!EvidencesFileName.Contains(FileInFolder))
                        System.IO.File.Delete(FileInFolder);
                }
            }

            // Section 5 is the comment slot for milestones. A new comment starts with
            // ContractorSeen 1 and ExecutorSeen 0.
            int SectionID = 5;
            Entities.WeeklyReport.WR_Comment WR_Comment = Context.WR_Comments.Where(w => w.WeeklyReportID == cWeeklyReport.ID && w.SectionID == SectionID).FirstOrDefault();
            bool WR_CommentExist = true;

            if (WR_Comment == null)
            {
                WR_Comment = new Entities.WeeklyReport.WR_Comment();
                WR_Comment.WeeklyReportID = cWeeklyReport.ID;
                WR_Comment.SectionID = SectionID;
                WR_Comment.ContractorSeen = 1;
                WR_Comment.ExecutorSeen = 0;
                WR_CommentExist = false;
            }

            // The comment text goes to the field of the type being viewed; for MC, and any other
            // type, no comment text is stored.
            switch (WR_ProjectMilestoneGeneral.ViewForUserTypeID)
            {
                case (int)CommonPMIS.UserTypeEnum.Contractor:
                    WR_Comment.ContractorComment = WR_ProjectMilestoneGeneral.Comment;
                    break;

                case (int)CommonPMIS.UserTypeEnum.Executor:
                    WR_Comment.ExecutorComment = WR_ProjectMilestoneGeneral.Comment;
                    break;

                case (int)CommonPMIS.UserTypeEnum.MC:
                    break;
            }

            // An existing comment is tracked and saved through change tracking; only a new one
            // needs Add.
            if (!WR_CommentExist)
                Context.WR_Comments.Add(WR_Comment);

            // One SaveChanges commits the removals, new entries and comment together. File moves
            // and deletions have already happened and are not undone if this call fails.
            Context.SaveChanges();

            ErrorMessage.Code = 0;
            ErrorMessage.Message = "اطلاعات شما با موفقیت در سیستم ذخیره شد.";
            return ErrorMessage;
        }

        #endregion Save Data

        #region Help Method

        public List<ViewProjectMilestonHistory> ShowHistory(Guid WR_ProjectMilestionGUID, int _UserTypeID)
        {
            // As in the grid, a missing user type or version falls back to version 1.
            int Userversion = Context.UserTypes.Where(w => w.ID == _UserTypeID).Select(s => s.Version).FirstOrDefault() ?? 1;

            List<ViewProjectMilestonHistory> ViewProjectMilestonHistories = new List<ViewProjectMilestonHistory>();
            ProjectMilestone ProjectMilestone = Context.ProjectMilestones.Where(x => x.GUID == WR_ProjectMilestionGUID).FirstOrDefault();
            // Returns null, not an empty list, when the milestone GUID is unknown.
            if (ProjectMilestone == null)
                return null;
            int ProjectMilestoneID = ProjectMilestone.ID;
            // Each entry of the version is paired with the ProjectReport of its weekly report. The
            // Baseline fields carry that report's effective date. An empty actual Shamsi date
            // marks the row as a forecast and selects the forecast values.
            List<ViewProjectMilestonHistory> ViewProjectMilestonHistory = (
                     from WRPMileston in Context.WR_ProjectMilestones
                     join PReport in Context.ProjectReports on WRPMileston.WeeklyReportID equals PReport.WeeklyReportID

                     where WRPMileston.ProjectMilestoneID == ProjectMilestoneID && WRPMileston.MilestoneVersion == Userversion
                     select new ViewProjectMilestonHistory()
                     {
                         ReportNO = PReport.ReportNO,
                         BaselineFinish = PReport.EffectiveReportDate,
                         BaselineShamsiFinish = PReport.EffectiveReportShamsiDate,
                         DateISForecast = WRPMileston.ActualShmasiFinish.Length > 0 ? false : true,
                         FinishShamsiValue = WRPMileston.ActualShmasiFinish.Length > 0 ? WRPMileston.ActualShmasiFinish : WRPMileston.ForecastShamsiFinish,
                         FinishValue = WRPMileston.ActualShmasiFinish.Length > 0 ? WRPMileston.ActualFinish : WRPMileston.ForecastFinish,
                     }

                    ).OrderBy(x => x.ReportNO).ToList();

            // Starting from "" means a first row whose Shamsi value is an empty string is also
            // dropped; a null value differs and is kept.
            String LPshamsiDate = "";

            // Keeps a row only when its Shamsi finish differs from the last kept one, so values A,
            // A, B, A become A, B, A.
            foreach (ViewProjectMilestonHistory WRPM in ViewProjectMilestonHistory)
            {
                if (LPshamsiDate != WRPM.FinishShamsiValue)
                {
                    ViewProjectMilestonHistories.Add(WRPM);
                    LPshamsiDate = WRPM.FinishShamsiValue;
                }
            }
            return ViewProjectMilestonHistories;
        }

        #endregion Help Method
    }
}
