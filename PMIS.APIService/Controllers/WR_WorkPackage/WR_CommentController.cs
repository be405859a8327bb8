/*
 * Serves the approval workflow of a weekly report over HTTP. Callers can read the general comment
 * and the download links for each role, record an approval, clear approvals, and store or remove a
 * role's uploaded document. Each action loads the report by GUID through the unit of work, and all
 * actions except GetAllComments resolve the signed-in user from the claims principal and branch on
 * UserTypeID. The general comment is the report's WR_Comment with SectionID 0, and a role's
 * document is a WeeklyFile whose FileVersion equals that user's UserType.Version. SaveConfirm
 * refuses to approve twice, and the reject actions set approval flags back to null, which lets
 * SaveConfirm accept those roles' approvals again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using PMIS.Domain.Entities.WeeklyReport;
using PMIS.Domain.Repository;
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure;
using PMIS.APIService.HelperClass;

namespace PMIS.APIService.Controllers.WR_WorkPackage
{
    /// <summary>
    /// Every action requires an authenticated user and is served under the PMISPolicy CORS policy,
    /// and routes start with api/WR_Comment because [controller] drops the Controller suffix.
    /// </summary>
    [Microsoft.AspNetCore.Authorization.Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class WR_CommentController : Controller
    {
        /// <summary>
        /// Supplies every repository used here, and changes to entities loaded through it are
        /// written only when Complete is called.
        /// </summary>
        private readonly IUnitOfWork _unitofWork;
        private readonly AutoMapper.IMapper _mapper;
        /// <summary>
        /// Read for the FoldersPath upload and download roots that the file paths and links are
        /// built from.
        /// </summary>
        private readonly IConfiguration _config;

        public WR_CommentController(AutoMapper.IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor, IConfiguration config)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
            _config = config;
        }
        /// <summary>
        /// Returns one view model with the three role comments and three download links. The
        /// comment fields stay unset when the report has no SectionID 0 comment, and each link
        /// stays an empty string when no file of its version exists.
        /// </summary>
        [HttpGet("GetAllComments/{WeeklyReportGUID}")]
        public async Task<IActionResult> GetAllComments(Guid WeeklyReportGUID)
        {
            Domain.Entities.WeeklyReport.WeeklyReport weeklyReport = _unitofWork.WeeklyReportExtend.GetByGUID(WeeklyReportGUID);
            WR_Comment WR_Comments2 = weeklyReport.WR_Comments.Where(x => x.SectionID == 0).FirstOrDefault();
            ICollection<WeeklyFile> WeeklyFiles = weeklyReport.WeeklyFiles;
            string FileDownloadPath = _config["FoldersPath:WeeklyFilesDownloadFolder"];
            // No separator is inserted before the project ID, so the configured root must end with
            // its own slash: root R, project 12 and week 5 give R12/5/ followed by the file name.
            FileDownloadPath = FileDownloadPath + weeklyReport.Project.ID.ToString() + "/" + weeklyReport.WeekNo.ToString() + "/";
            Infrastructure.ViewModels.WeeklyReport.WR_Comment WR_Comment = new Infrastructure.ViewModels.WeeklyReport.WR_Comment();
            if (WR_Comments2 != null)
            {
                WR_Comment.ContractorComment = WR_Comments2.ContractorComment;
                WR_Comment.MCComment = WR_Comments2.MCComment;
                WR_Comment.ExecutorComment = WR_Comments2.ExecutorComment;
            }

            string ContractorDownloadLink = "";
            string MCDownloadLink = "";
            string ExecutorDownloadLink = "";

            // FileVersion 0 feeds the contractor link, 2 the MC link and 1 the executor link. When
            // several files share a version, the first one in the collection is used.
            if (WeeklyFiles.Where(w => w.FileVersion == 0).Count() > 0)
            {
                ContractorDownloadLink = FileDownloadPath + WeeklyFiles.Where(w => w.FileVersion == 0).FirstOrDefault().FileName;
            }
            if (WeeklyFiles.Where(w => w.FileVersion == 2).Count() > 0)
            {
                MCDownloadLink = FileDownloadPath + WeeklyFiles.Where(w => w.FileVersion == 2).FirstOrDefault().FileName;
            }
            if (WeeklyFiles.Where(w => w.FileVersion == 1).Count() > 0)
            {
                ExecutorDownloadLink = FileDownloadPath + WeeklyFiles.Where(w => w.FileVersion == 1).FirstOrDefault().FileName;
            }
            WR_Comment.ContractorDownloadLink = ContractorDownloadLink;
            WR_Comment.MCDownloadLink = MCDownloadLink;
            WR_Comment.ExecutorDownloadLink = ExecutorDownloadLink;

            // Task.Run only wraps a result that is already built, so everything above runs
            // synchronously.
            return await Task.Run(() => { return Json(WR_Comment); });
        }

        /// <summary>
        /// Records the caller's approval and comment for the report. It then recalculates the
        /// time-behind figures for the first project report attached to the weekly report.
        /// </summary>
        [HttpPost("SaveConfirm")]
        public async Task<IActionResult> SaveConfirm([FromBody] Infrastructure.ViewModels.WeeklyReport.WR_Comment WR_Comment)
        {
            // Whatever UserGUID the body carries is replaced with the one taken from the caller's
            // claims before it is used.
            WR_Comment.UserGUID = HttpContext.User.GetUserGUID();
            Domain.Entities.WeeklyReport.WeeklyReport WeeklyReport = _unitofWork.WeeklyReportExtend.GetByGUID(WR_Comment.WeeklyReportGUID);
            Domain.Entities.ProjectInfo.ProjectReport ProjectReport = WeeklyReport.ProjectReports.FirstOrDefault();
            Domain.Entities.ProjectInfo.Project Project = WeeklyReport.Project;
            Domain.Entities.Athuntication.User User = _unitofWork.UserExtend.GetByGUID(WR_Comment.UserGUID);
            // The role's version selects which uploaded files count as this caller's document in
            // the check below.
            int? Version = User.UserType.Version;
            // User type 1 skips both the UserCanWorkOnReport check and the requirement to have
            // uploaded a file.
            if (User.UserTypeID != 1)
            {
                // Any nonzero Code ends the request with its Message as a 400 response, before
                // anything is changed.
                Infrastructure.ViewModels.ErrorMessage Error = _unitofWork.UserExtend.UserCanWorkOnReport(User, Project, ProjectReport);
                if (Error.Code != 0)
                {
                    return await Task.Run(() => { return BadRequest(Error.Message); });
                }
                // Approval is refused until a file with the caller's version exists on the report.
                if (WeeklyReport.WeeklyFiles.Where(w => w.FileVersion == Version).Count() == 0)
                {
                    return await Task.Run(() => { return BadRequest("لطفا مستندات خود را قبل از تایید نهایی بارگذاری کنید"); });
                }
            }
            bool EditComment = true;
            // Reuses the report's SectionID 0 comment or builds a new one. EditComment records
            // which case applied, so a new row is registered only after the switch has passed
            // every early return.
            WR_Comment WR_Comments2 = WeeklyReport.WR_Comments.Where(w => w.SectionID == 0).FirstOrDefault();
            if (WR_Comments2 == null)
            {
                WR_Comments2 = new WR_Comment();
                WR_Comments2.WeeklyReportID = WeeklyReport.ID;
                WR_Comments2.SectionID = 0;
                EditComment = false;
            }
            ErrorMessage Error2, Error3, Error4;
            // Each role writes its own comment field and approval flag with the value from
            // MyType.CPersian for the current time. A role whose flag is already true gets a 400,
            // and that return comes before Complete. Types other than 1, 3, 4 and 5 change nothing
            // here but still reach Complete and Ok.
            switch (User.UserTypeID)
            {
                // Type 1 fills empty contractor and executor comments with a fixed text, seeds
                // executor data for work packages in both boolean variants and for milestones, and
                // sets ManagerApproved without checking whether it is already true.
                case 1:
                    {
                        if (WR_Comments2.ContractorComment == null || WR_Comments2.ContractorComment.Length == 0)
                        {
                            WR_Comments2.ContractorComment = "تایید شده توسط مدیر سیستم";
                        }

                        if (WR_Comments2.ExecutorComment == null || WR_Comments2.ExecutorComment.Length == 0)
                        {
                            WR_Comments2.ExecutorComment = "تایید شده توسط مدیر سیستم";
                        }
                        Error2 = _unitofWork.WR_WorkPackageExtend.FillDataForExecutor(Project.GUID.Value, WeeklyReport.GUID, true, true);
                        Error2 = _unitofWork.WR_WorkPackageExtend.FillDataForExecutor(Project.GUID.Value, WeeklyReport.GUID, false, true);
                        Error3 = _unitofWork.WR_ProjectMilestoneExtend.FillDataForExecutor(Project.GUID.Value, WeeklyReport.GUID, true);
                        WeeklyReport.ManagerApproved = true;
                        WeeklyReport.ManagerApproveDate = MyType.CPersian(DateTime.Now);
                        break;
                    }
                case 4:
                    {
                        WR_Comments2.ContractorComment = WR_Comment.ContractorComment;
                        // Both seen counters go back to 0 whenever a contractor comment is written
                        // here.
                        WR_Comments2.ExecutorSeen = 0;
                        WR_Comments2.DeputySeen = 0;
                        if (WeeklyReport.ContractorApproved != null && WeeklyReport.ContractorApproved == true)
                        {
                            return await Task.Run(() => { return BadRequest("گزارش قبلا توسط شما تایید شده است"); });
                        }
                        WeeklyReport.ContractorApproved = true;
                        WeeklyReport.ContractorApproveDate = MyType.CPersian(DateTime.Now);
                        break;
                    }
                case 5:
                    {
                        // The MC branch mirrors the contractor branch, but with MCComment and the
                        // MC approval fields.
                        WR_Comments2.MCComment = WR_Comment.MCComment;
                        WR_Comments2.ExecutorSeen = 0;
                        WR_Comments2.DeputySeen = 0;
                        if (WeeklyReport.MCApproved != null && WeeklyReport.MCApproved == true)
                        {
                            return await Task.Run(() => { return BadRequest("گزارش قبلا توسط شما تایید شده است"); });
                        }
                        WeeklyReport.MCApproved = true;
                        WeeklyReport.MCApproveDate = MyType.CPersian(DateTime.Now);
                        break;
                    }
                case 3:
                    {
                        // Executor data is seeded only where version 1 rows are still missing. WBS
                        // work packages, non-WBS work packages and milestones are checked
                        // separately, so rows that already exist are left alone.
                        bool NoWorkPackageRows = WeeklyReport.WR_WorkPackages.Where(w => w.WrWpVersion == 1 && !w.WorkPackage.WorkPackageType.IsWbs.Value).Count() == 0;
                        if (WeeklyReport.WR_WorkPackages.Where(w => w.WrWpVersion == 1 && w.WorkPackage.WorkPackageType.IsWbs.Value).Count() == 0)
                        {
                            // These seeding calls run before the already-approved check below, so
                            // they still happen when the request ends in a 400.
                            Error3 = _unitofWork.WR_WorkPackageExtend.FillDataForExecutor(Project.GUID.Value, WeeklyReport.GUID, true, false);
                        }
                        if (NoWorkPackageRows)
                        {
                            Error4 = _unitofWork.WR_WorkPackageExtend.FillDataForExecutor(Project.GUID.Value, WeeklyReport.GUID, false, false);
                        }
                        if (WeeklyReport.WR_ProjectMilestones.Where(w => w.MilestoneVersion == 1).Count() == 0)
                        {
                            Error3 = _unitofWork.WR_ProjectMilestoneExtend.FillDataForExecutor(Project.GUID.Value, WeeklyReport.GUID, false);
                        }                        
                        // Unlike the contractor and MC branches, only DeputySeen is reset here,
                        // and ExecutorSeen keeps its value.
                        WR_Comments2.ExecutorComment = WR_Comment.ExecutorComment;
                        WR_Comments2.DeputySeen = 0;
                        if (WeeklyReport.ExecutorApproved != null && WeeklyReport.ExecutorApproved == true)
                        {
                            return await Task.Run(() => { return BadRequest("گزارش قبلا توسط شما تایید شده است"); });
                        }
                        WeeklyReport.ExecutorApproved = true;
                        WeeklyReport.ExecutorApproveDate = MyType.CPersian(DateTime.Now);
                        break;
                    }
            }
            // A new comment row is added only at this point, so an early return never leaves it
            // registered.
            if (!EditComment)
            {
                _unitofWork.WR_Comments.Add(WR_Comments2);
            }
            // Approvals and comments are committed here, before any of the recalculations below
            // runs.
            _unitofWork.Complete(true);
            // Levels 3, 2 and 1 are recalculated in that order, each with true and then false. The
            // third argument is 0 after a type 4 approval and 1 after type 3 or 5, and type 1 runs
            // the full sequence for 0 and then for 1.
            switch(User.UserTypeID)
            {
                case 1:
                    {
                        _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel3(ProjectReport.ID, true, 0);
                        _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel3(ProjectReport.ID, false, 0);
                        _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel2(ProjectReport.ID, true, 0);
                        _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel2(ProjectReport.ID, false, 0);
                        _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel1(ProjectReport.ID, true, 0);
                        _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel1(ProjectReport.ID, false, 0);

                        _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel3(ProjectReport.ID, true, 1);
                        _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel3(ProjectReport.ID, false, 1);
                        _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel2(ProjectReport.ID, true, 1);
                        _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel2(ProjectReport.ID, false, 1);
                        _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel1(ProjectReport.ID, true, 1);
                        _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel1(ProjectReport.ID, false, 1);
                        break;
                    }
                case 3:
                case 5:
                    {
                        _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel3(ProjectReport.ID, true, 1);
                        _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel3(ProjectReport.ID, false, 1);
                        _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel2(ProjectReport.ID, true, 1);
                        _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel2(ProjectReport.ID, false, 1);
                        _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel1(ProjectReport.ID, true, 1);
                        _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel1(ProjectReport.ID, false, 1);
                        break;
                    }
                case 4:
                    {
                        _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel3(ProjectReport.ID, true, 0);
                        _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel3(ProjectReport.ID, false, 0);
                        _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel2(ProjectReport.ID, true, 0);
                        _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel2(ProjectReport.ID, false, 0);
                        _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel1(ProjectReport.ID, true, 0);
                        _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel1(ProjectReport.ID, false, 0);
                        break;
                    }
            }
            return await Task.Run(() => { return Ok(); });
        }

        /// <summary>
        /// Only user types 3 and 5 may call this. It clears the contractor and MC approvals and
        /// their dates, so SaveConfirm will accept both roles again.
        /// </summary>
        [HttpGet("ContractorReject/{WeeklyReportGUID}/{UserGUID}")]
        public async Task<IActionResult> ContractorReject(Guid WeeklyReportGUID, Guid UserGUID)
        {
            Domain.Entities.WeeklyReport.WeeklyReport WeeklyReport = _unitofWork.WeeklyReportExtend.GetByGUID(WeeklyReportGUID);
            Domain.Entities.Athuntication.User User = _unitofWork.UserExtend.GetByGUID(HttpContext.User.GetUserGUID());
            int? Version = User.UserType.Version;
            // Permission comes only from the type of the user in the claims, and no project-level
            // check is made here.
            if (User.UserTypeID != 3 && User.UserTypeID != 5)
            {
                return await Task.Run(() => { return BadRequest("شما مجوز این عملیات را ندارید"); });
            }
            WeeklyReport.ContractorApproved = null;
            WeeklyReport.ContractorApproveDate = null;
            WeeklyReport.MCApproved = null;
            WeeklyReport.MCApproveDate = null;
            _unitofWork.Complete(true);

            return await Task.Run(() => { return Ok(); });
        }

        /// <summary>
        /// Only user type 3 may call this. It clears the MC and executor approvals and their dates.
        /// </summary>
        [HttpGet("MCReject/{WeeklyReportGUID}/{UserGUID}")]
        public async Task<IActionResult> MCReject(Guid WeeklyReportGUID, Guid UserGUID)
        {
            Domain.Entities.WeeklyReport.WeeklyReport WeeklyReport = _unitofWork.WeeklyReportExtend.GetByGUID(WeeklyReportGUID);
            Domain.Entities.Athuntication.User User = _unitofWork.UserExtend.GetByGUID(HttpContext.User.GetUserGUID());
            int? Version = User.UserType.Version;
            if (User.UserTypeID != 3)
            {
                return await Task.Run(() => { return BadRequest("شما مجوز این عملیات را ندارید"); });
            }
            WeeklyReport.MCApproved = null;
            WeeklyReport.MCApproveDate = null;
            WeeklyReport.ExecutorApproved = null;
            WeeklyReport.ExecutorApproveDate = null;
            _unitofWork.Complete(true);

            return await Task.Run(() => { return Ok(); });
        }

        /// <summary>
        /// Only user type 1 may call this. It clears the manager and executor approvals and their
        /// dates.
        /// </summary>
        [HttpGet("ExecutorReject/{WeeklyReportGUID}/{UserGUID}")]
        public async Task<IActionResult> ExecutorReject(Guid WeeklyReportGUID, Guid UserGUID)
        {
            Domain.Entities.WeeklyReport.WeeklyReport WeeklyReport = _unitofWork.WeeklyReportExtend.GetByGUID(WeeklyReportGUID);
            Domain.Entities.Athuntication.User User = _unitofWork.UserExtend.GetByGUID(HttpContext.User.GetUserGUID());
            int? Version = User.UserType.Version;
            if (User.UserTypeID != 1)
            {
                return await Task.Run(() => { return BadRequest("شما مجوز این عملیات را ندارید"); });
            }
            WeeklyReport.ManagerApproved = null;
            WeeklyReport.ManagerApproveDate = null;
            WeeklyReport.ExecutorApproved = null;
            WeeklyReport.ExecutorApproveDate = null;
            _unitofWork.Complete(true);

            return await Task.Run(() => { return Ok(); });
        }

        /// <summary>
        /// Replaces the caller's document for the report. It deletes the existing files of the
        /// caller's version, writes the upload under upload root/project ID/week number, adds one
        /// WeeklyFile row and returns the download URL as JSON.
        /// </summary>
        [HttpPost]
        [DisableRequestSizeLimit]
        [Route("UploadFile/{WeeklyReportGUID}/{UserGUID}")]
        public async Task<IActionResult> UploadFile(Guid WeeklyReportGUID, Guid UserGUID)
        {
            string ext = "";
            string FileUploadPath = _config["FoldersPath:WeeklyFilesUploadFolder"];
            string FileDownloadPath = _config["FoldersPath:WeeklyFilesDownloadFolder"];
            Domain.Entities.WeeklyReport.WeeklyReport WeeklyReport = _unitofWork.WeeklyReportExtend.GetByGUID(WeeklyReportGUID);
            Domain.Entities.Athuntication.User User = _unitofWork.UserExtend.GetByGUID(HttpContext.User.GetUserGUID());
            // A user type without a Version is treated as version 0, which GetAllComments links as
            // the contractor document.
            int Version = User.UserType.Version.HasValue ? User.UserType.Version.Value : 0;
            // If the removal reports failure, the request ends with 400 and body 502 before any
            // file is written.
            if (!_unitofWork.WeeklyReportExtend.RemoveAllWeeklyReportFile(WeeklyReport.ID, Version))
            {
                return await Task.Run(() => { return BadRequest(502); });
            }
            // One row is built for the whole request, and its path, name and version are filled in
            // by the loop.
            var weeklyFile = new WeeklyFile();
            weeklyFile.WeeklyReportID = WeeklyReport.ID;
            weeklyFile.SectionID = 0;
            string UserType = "";
            // The role label becomes the last part of the file name, and types other than 3, 4 and
            // 5 leave it empty.
            switch (User.UserTypeID)
            {
                case 3:
                    UserType = "Executor";
                    break;
                case 4:
                    UserType = "Contractor";
                    break;
                case 5:
                    UserType = "MC";
                    break;
            }
            string FileName = "";
            FileUploadPath = FileUploadPath + WeeklyReport.Project.ID.ToString() + "/" + WeeklyReport.WeekNo.ToString() + "/";
            // CreateDirectory also creates the missing parent folders and does nothing when the
            // folder already exists.
            Directory.CreateDirectory(FileUploadPath);
            foreach (var file in Request.Form.Files)
            {
                ext = Path.GetExtension(file.FileName).ToLower();
                // The name is built from the project code, the report date with each slash turned
                // into a dash, and the role label: code P1, date a/b/c and role MC give
                // P1_a-b-c_MC. Every file in the form gets this same base name.
                FileName = WeeklyReport.Project.ProjectCode + "_" + WeeklyReport.ReportShamsiDate.Replace("/", "-").ToString() + "_" + UserType;
                // Empty files are skipped. The row is still added after the loop, so if no file
                // has content it is stored without a path, name or version set here.
                if (file.Length > 0)
                {
                    // FileMode.Create overwrites a file of the same name, so a later file with the
                    // same extension replaces an earlier one on disk.
                    using (var fileStream = new FileStream(Path.Combine(FileUploadPath, FileName + ext), FileMode.Create))
                    {
                        file.CopyTo(fileStream);
                        // With several non-empty files, the row describes the last one written.
                        weeklyFile.FilePath = Path.Combine(FileUploadPath, FileName + ext);
                        weeklyFile.FileName = FileName + ext;
                        weeklyFile.FileDescription = "";
                        weeklyFile.FileVersion = Version;
                    }
                }
            }
            WeeklyReport.WeeklyFiles.Add(weeklyFile);
            _unitofWork.Complete(true);
            // The URL is the download root, a slash, the project ID, the week number, and the name
            // and extension computed last in the loop.
            string URL = FileDownloadPath + "/" + WeeklyReport.Project.ID.ToString() + "/" + WeeklyReport.WeekNo.ToString() + "/" + FileName.ToString() + ext;
            return await Task.Run(() => { return Json(URL); });
        }
        /// <summary>
        /// Deletes the caller's files for their role's version, with a missing Version treated as
        /// 0. It answers 400 with body 502 when RemoveAllWeeklyReportFile returns false, and 200
        /// otherwise.
        /// </summary>
        [HttpGet]
        [Route("RemoveFile/{WeeklyReportGUID}/{UserGUID}")]
        public async Task<IActionResult> RemoveFile(Guid WeeklyReportGUID, Guid UserGUID)
        {
            Domain.Entities.WeeklyReport.WeeklyReport WeeklyReport = _unitofWork.WeeklyReportExtend.GetByGUID(WeeklyReportGUID);
            Domain.Entities.Athuntication.User User = _unitofWork.UserExtend.GetByGUID(HttpContext.User.GetUserGUID());
            int Version = User.UserType.Version.HasValue ? User.UserType.Version.Value : 0;
            if (!_unitofWork.WeeklyReportExtend.RemoveAllWeeklyReportFile(WeeklyReport.ID, Version))
            {
                return await Task.Run(() => { return BadRequest(502); });
            }
            return await Task.Run(() => { return Ok(); });
        }

    }
}
