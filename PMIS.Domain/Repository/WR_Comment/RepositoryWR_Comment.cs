/*
 * Saves role approvals and comments on a weekly report, and the milestone progress reported for
 * it. The three Save*Confirm methods pass SaveConfirm a selector for one approval flag and an
 * action that writes that role's comment and approval. SaveConfirm finds the user and report by
 * GUID, checks access through RepositoryUser.UserCanWorkOnReport, refuses a repeat approval, and
 * finds or creates the report's section-0 comment row before saving. SaveData replaces the
 * report's milestone rows for the user type's version, moves uploaded evidence into a per-project
 * folder, deletes files for that week that no row references, and then stores a section-5 comment.
 * Every result is an ErrorMessage, and Code 0 means success.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using PMIS.Domain.Entities.WeeklyReport;
using PMIS.Domain.Repository.Athuntication.User;
using PMIS.Infrastructure;
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.WeeklyReport;
using System;
using System.IO;
using System.Linq;

namespace PMIS.Domain.Repository.WR_Comment
{
    using WR_Comment = PMIS.Domain.Entities.WeeklyReport.WR_Comment;

    public class RepositoryWR_Comment : IRepositoryWR_Comment
    {
        /// <summary>
        /// Shared by every method; each successful save path ends with one SaveChanges that commits
        /// everything tracked on it.
        /// </summary>
        protected readonly PMISDBContext Context;
        /// <summary>
        /// Only passed on to the RepositoryUser built for each access check.
        /// </summary>
        private IHttpContextAccessor _httpContextAccessor;
        public RepositoryWR_Comment(PMISDBContext context, IHttpContextAccessor httpContextAccessor)
        {
            this.Context = context;
            _httpContextAccessor = httpContextAccessor;
        }

        /// <summary>
        /// Unlike the contractor and project manager paths, this one leaves ExecutorSeen unchanged.
        /// </summary>
        public ErrorMessage SaveExecutorConfirm(PMIS.Infrastructure.ViewModels.WeeklyReport.WR_Comment cWR_Comment)
        {
            //نظر مجری----------------------------------------
            return SaveConfirm(cWR_Comment, r => r.ExecutorApproved, (c, r) =>
            {
                c.ExecutorComment = cWR_Comment.ExecutorComment;
                r.ExecutorApproved = true;
                r.ExecutorApproveDate = MyType.CPersian(DateTime.Now);
            });
        }

        public ErrorMessage SaveContractorConfirm(PMIS.Infrastructure.ViewModels.WeeklyReport.WR_Comment cWR_Comment)
        {
            //نظر پیمانکار----------------------------------------
            return SaveConfirm(cWR_Comment, r => r.ContractorApproved, (c, r) =>
            {
                c.ContractorComment = cWR_Comment.ContractorComment;
                // Marks the row as unseen by the executor after the contractor writes to it.
                c.ExecutorSeen = 0;
                r.ContractorApproved = true;
                r.ContractorApproveDate = MyType.CPersian(DateTime.Now);
            });
        }

        public ErrorMessage SaveMCConfirm(PMIS.Infrastructure.ViewModels.WeeklyReport.WR_Comment cWR_Comment)
        {
            //نظر مدیر طرح----------------------------------------
            return SaveConfirm(cWR_Comment, r => r.MCApproved, (c, r) =>
            {
                c.MCComment = cWR_Comment.MCComment;
                c.ExecutorSeen = 0;
                r.MCApproved = true;
                r.MCApproveDate = MyType.CPersian(DateTime.Now);
            });
        }

        /// <summary>
        /// Approved reads the caller's flag: true stops with Code 2, while null or false goes on.
        /// Confirm runs after the section-0 row is found or created and before SaveChanges.
        /// </summary>
        private ErrorMessage SaveConfirm(PMIS.Infrastructure.ViewModels.WeeklyReport.WR_Comment cWR_Comment, Func<Entities.WeeklyReport.WeeklyReport, bool?> Approved, Action<WR_Comment, Entities.WeeklyReport.WeeklyReport> Confirm)
        {
            ErrorMessage ret = new ErrorMessage();

            // A missing user or report gives Code 1 without changing anything in the database.
            var loginUser = Context.Users.Where(w => w.GUID == cWR_Comment.UserGUID).FirstOrDefault();
            var cWeeklyReport = Context.WeeklyReports.Where(w => w.GUID == cWR_Comment.WeeklyReportGUID).FirstOrDefault();
            if (loginUser == null || cWeeklyReport == null)
            {
                ret.Code = 1;
                ret.Message = "شما مجاز به ثبت اطلاعات نمی باشید.";
                return ret;
            }

            // Access is checked against the report's first ProjectReport, and any non-zero result
            // is returned unchanged.
            ErrorMessage test = new RepositoryUser(Context, _httpContextAccessor).UserCanWorkOnReport(loginUser, cWeeklyReport.Project, cWeeklyReport.ProjectReports.FirstOrDefault());
            if (test.Code != 0)
            {
                return test;
            }

            // The flag is bool?, so comparing with true treats null as not yet approved.
            if (Approved(cWeeklyReport) == true)
            {
                ret.Code = 2;
                ret.Message = "گزارش قبلا توسط شما تایید شده است";
                return ret;
            }

            // The section-0 row holds report-wide approval comments. A new row is added to the
            // context so that SaveChanges inserts it.
            var w_Comment = Context.WR_Comments.Where(w => w.WeeklyReportID == cWeeklyReport.ID && w.SectionID == 0).FirstOrDefault();
            if (w_Comment == null)
            {
                w_Comment = new WR_Comment();
                w_Comment.WeeklyReportID = cWeeklyReport.ID;
                w_Comment.SectionID = 0;
                Context.WR_Comments.Add(w_Comment);
            }
            // Every confirmation resets DeputySeen, whichever role confirms.
            w_Comment.DeputySeen = 0;
            Confirm(w_Comment, cWeeklyReport);
            Context.SaveChanges();

            ret.Code = 0;
            ret.Message = "اطلاعات شما با موفقیت در سیستم ذخیره شد.";
            return ret;
        }

        public ErrorMessage SaveData(WR_ProjectMilestoneGeneral WR_ProjectMilestoneGeneral, string UploadFolder, string EvidencePath)
        {
            ErrorMessage ret = new ErrorMessage();

            int? UserTypeVersion = 0;
            var loginUser = Context.Users.Where(w => w.GUID == WR_ProjectMilestoneGeneral.UserGUID).FirstOrDefault();
            // Milestone rows are tagged with this version, so each user type keeps its own set of
            // rows.
            UserTypeVersion = loginUser.UserType.Version;
            // Only user types 3, 4 and 5 may save; any other type gets Code 1.
            if (loginUser.UserTypeID != 3 && loginUser.UserTypeID != 4 && loginUser.UserTypeID != 5)
            {
                ret.Code = 1;
                ret.Message = "شما مجاز به ثبت اطلاعات نمی باشید.";
                return ret;
            }

            var cWeeklyReport = Context.WeeklyReports.Where(w => w.GUID == WR_ProjectMilestoneGeneral.WeeklyReportGUID).FirstOrDefault();
            var cReport = cWeeklyReport.ProjectReports.FirstOrDefault();

            var cProject = cWeeklyReport.Project;

            //تست قابلیت ثبت کاربر برای این پروژه
            ErrorMessage test = new RepositoryUser(Context, _httpContextAccessor).UserCanWorkOnReport(loginUser, cProject, cReport);
            if (test.Code != 0)
            {
                return test;
            }

            var wPSub = new Entities.WeeklyReport.WR_ProjectMilestone();
            // Rows of this version are removed first, so the request replaces the whole set for
            // this version; rows of other versions stay.
            Context.WR_ProjectMilestones.RemoveRange(cWeeklyReport.WR_ProjectMilestones.Where(w => w.MilestoneVersion == UserTypeVersion));
            foreach (var item in WR_ProjectMilestoneGeneral.WR_ProjectMilestones)
            {
                wPSub = new Entities.WeeklyReport.WR_ProjectMilestone();
                // Items with no Finish create no row, so they drop out of this version.
                if (item.Finish != null)
                {
                    var speg = Context.ProjectMilestones.Where(w => w.GUID == Guid.Parse(item.MilestoneBaselineGuid)).FirstOrDefault();

                    //<<<سند نهایی برای مایلستون
                    wPSub.EvidenceFileName = "";
                    // A new document is moved from the upload folder into EvidencePath plus the
                    // project ID, if the upload still exists; the file name is stored either way.
                    // Otherwise the name of an already saved document is kept.
                    if (item.NewDocument != null && item.NewDocument.Length > 0)
                    {
                        Directory.CreateDirectory(EvidencePath + cProject.ID);
                        string newDocument = Path.GetFileName(item.NewDocument);
                        string filePath = UploadFolder + newDocument;
                        string existsNewFilePath = EvidencePath + cProject.ID + "\\" + newDocument;
                        if (File.Exists(filePath))
                        {
                            File.Move(filePath, existsNewFilePath);
                        }
                        wPSub.EvidenceFileName = newDocument;
                    }
                    else if (item.SavedDocument != null && item.SavedDocument.Length > 0)
                    {
                        wPSub.EvidenceFileName = item.SavedDocument;
                    }
                    // A finish two days before the report end date is stored as an actual finish;
                    // a finish one day after is stored as a forecast. The other pair of fields is
                    // cleared.
                    if (item.Finish <= cReport.ReportEndDate)
                    {
                        wPSub.ActualFinish = item.Finish;
                        wPSub.ActualShmasiFinish = item.Finish.CPersian();
                        wPSub.ForecastFinish = null;
                        wPSub.ForecastShamsiFinish = null;
                    }
                    else
                    {
                        wPSub.ActualFinish = null;
                        wPSub.ActualShmasiFinish = null;
                        wPSub.ForecastFinish = item.Finish;
                        wPSub.ForecastShamsiFinish = item.Finish.CPersian();
                    }
                    wPSub.GUID = Guid.NewGuid();
                    wPSub.WeeklyReportID = cWeeklyReport.ID;
                    wPSub.ProjectMilestoneID = speg.ID;
                    wPSub.EvidencePath = EvidencePath + "\\" + cProject.ID;
                    wPSub.MilestoneVersion = UserTypeVersion;
                    cWeeklyReport.WR_ProjectMilestones.Add(wPSub);
                }
            }

            //<<<اسناد حذف شده را از سرور هم باید حذف کنیم
            var usedFiles = cWeeklyReport.WR_ProjectMilestones.Where(w => Context.Entry(w).State != EntityState.Deleted && w.EvidenceFileName != null && w.EvidenceFileName.Length > 0).Select(s => EvidencePath + cProject.ID + "\\" + s.EvidenceFileName).Distinct().ToList();

            Directory.CreateDirectory(EvidencePath + cProject.ID);
            // Only files named with the week number plus an underscore are candidates. For week 1
            // the prefix "1_" does not match a "12_..." file, because of the underscore.
            foreach (var item in Directory.GetFiles(EvidencePath + cProject.ID).Where(w => w.StartsWith(EvidencePath + cProject.ID + "\\" + cWeeklyReport.WeekNo.ToString() + "_")).ToList())
            {
                if (!usedFiles.Contains(item))
                {
                    System.IO.File.Delete(item);
                }
            }
            //نظر پیمانکار----------------------------------------
            int SectionID = 5;
            var w_Comment = Context.WR_Comments.Where(w => w.WeeklyReportID == cWeeklyReport.ID && w.SectionID == SectionID).FirstOrDefault();
            // This flag stays true for an existing row and is set false when a row is created, and
            // that false value triggers the Add below.
            bool NewCommentRow = true;
            if (w_Comment == null)
            {
                w_Comment = new WR_Comment();
                w_Comment.WeeklyReportID = cWeeklyReport.ID;
                w_Comment.SectionID = SectionID;
                // A new row starts as seen by the contractor and unseen by the executor.
                w_Comment.ContractorSeen = 1;
                w_Comment.ExecutorSeen = 0;
                NewCommentRow = false;
            }
            // View type 4 writes the contractor comment and type 3 the executor comment. Other
            // types change neither, though a new row is still added.
            switch (WR_ProjectMilestoneGeneral.ViewForUserTypeID)
            {
                case 4://پیمانکار
                    w_Comment.ContractorComment = WR_ProjectMilestoneGeneral.Comment;
                    break;
                case 3://مجری
                    w_Comment.ExecutorComment = WR_ProjectMilestoneGeneral.Comment;
                    break;
                default:

                    break;
            }
            if (!NewCommentRow)
            {
                Context.WR_Comments.Add(w_Comment);
            }

            // Removals, new milestone rows and the comment are committed together here. The file
            // moves and deletes happened earlier and are not undone if this fails.
            Context.SaveChanges();

            ret.Code = 0;
            ret.Message = "اطلاعات شما با موفقیت در سیستم ذخیره شد.";
            return ret;
        }
    }
}
