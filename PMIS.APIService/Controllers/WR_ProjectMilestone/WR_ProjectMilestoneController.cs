/*
 * Serves the weekly-report milestone endpoints: reading milestone rows with one party's section
 * comment, exporting the rows into an Excel template, saving edited rows, storing uploaded files
 * and listing a milestone's history. Each action that takes a request model first stamps it with
 * the authenticated user's GUID, then reads folder paths or URL bases from the FoldersPath
 * configuration section and hands the work to repository extensions on the unit of work. The
 * upload action writes files under a generated name and returns only that name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using OfficeOpenXml;
using PMIS.APIService.HelperClass.xls;
using PMIS.Domain.Entities.WeeklyReport;
using PMIS.Domain.Repository;
using PMIS.Infrastructure;
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.Athuntication;
using PMIS.Infrastructure.ViewModels.WeeklyReport;
using static PMIS.Infrastructure.MyType;
using PMIS.APIService.HelperClass;

namespace PMIS.APIService.Controllers.WR_ProjectMilestone
{
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class WR_ProjectMilestoneController : Controller
    {
        /// <summary>
        /// Source of all repository extensions used below. Every action reads or saves through it
        /// and does not query data directly.
        /// </summary>
        readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;
        /// <summary>
        /// Read only for keys under FoldersPath: upload and evidence folders, and evidence and
        /// preview download URL bases.
        /// </summary>
        private readonly IConfiguration _config;

        public WR_ProjectMilestoneController(IMapper mapper, IUnitOfWork unitOfWork, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IConfiguration config)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
            _config = config;
        }

        [HttpPost("GetAllByProjectGUIDWeeklyReportGUID")]
        public async Task<IActionResult> GetAllByProjectGUIDWeeklyReportGUID([FromBody] FilterWR_ProjectMilestone FilterWR_ProjectMilestone)
        {
            // Replaces any client-sent UserGUID with the caller's own, so the repository filters
            // for the signed-in user.
            FilterWR_ProjectMilestone.UserGUID = HttpContext.User.GetUserGUID();
            var EvidenceDownloadURL = _config["FoldersPath:EvidenceDownloadURL"];
            var PreviewDownloadURL = _config["FoldersPath:PreviewDownloadURL"];
            // Both URL bases go to the repository together with the filter. The result carries the
            // rows and the week-closed flag.
            WR_ProjectMilestoneGeneral WR_ProjectMilestones = _unitofWork.WR_ProjectMilestoneExtend.GetAllByProjectGUIDWeeklyReportGUID(FilterWR_ProjectMilestone, EvidenceDownloadURL, PreviewDownloadURL);
            var SectionID = 5;//گزارش نوامدها
            // Takes the first comment with SectionID 5 from the weekly report. This requires the
            // report GUID to match an existing report.
            PMIS.Domain.Entities.WeeklyReport.WR_Comment WR_Comment = _unitofWork.WeeklyReportExtend.GetByGUID(FilterWR_ProjectMilestone.WeeklyReportGUID).WR_Comments.Where(w => w.SectionID == SectionID).FirstOrDefault();
            // Stays empty when the report has no such comment or the requested user type is none
            // of the three cases below.
            String Comment = "";
            if (WR_Comment != null)
            {
                // The comment is chosen by the user type the request asks to view, not by the
                // caller's own type. For example, ViewForUserTypeID equal to Executor returns
                // ExecutorComment.
                switch (FilterWR_ProjectMilestone.ViewForUserTypeID)
                {
                    case (int)CommonPMIS.UserTypeEnum.Contractor:
                        Comment = WR_Comment.ContractorComment;
                        break;
                    case (int)CommonPMIS.UserTypeEnum.Executor:
                        Comment = WR_Comment.ExecutorComment;
                        break;
                    case (int)CommonPMIS.UserTypeEnum.MC:
                        Comment = WR_Comment.MCComment;
                        break;

                }
            }
            var returnData = await Task.Run(() => new JsonResult(new
            {
                selectedData = WR_ProjectMilestones.WR_ProjectMilestones,
                weekIsClose = WR_ProjectMilestones.WeekIsClose,
                Comment = Comment
            }));
            return returnData;
        }

        [DisableRequestSizeLimit]
        [HttpPost("DownloadExcelFile")]
        public async Task<FileResult> DownloadExcelFile([FromBody] FilterWR_ProjectMilestone FilterWR_ProjectMilestone)
        {
            FilterWR_ProjectMilestone.UserGUID = HttpContext.User.GetUserGUID();
            // The relative path resolves against the process's current working directory, so the
            // template must sit there.
            var fileInfo = new System.IO.FileInfo(@"ExportWRProjectMilestoneTemplate.xlsx");
            byte[] excel;

            List<xlsWorksheet> workSheetList = new List<xlsWorksheet>();

            // Runs the same repository query as the read endpoint. Each row is then projected onto
            // the export type, keeping only the nine columns written to the sheet.
            var AllData = _unitofWork.WR_ProjectMilestoneExtend.GetAllByProjectGUIDWeeklyReportGUID(FilterWR_ProjectMilestone, "", "");
            var ALLData = AllData.WR_ProjectMilestones.Select(s => new WR_ProjectMilestoneForExport
            {
                BaselineFinish = s.BaselineFinish,
                BaselineShamsiFinish = s.BaselineShamsiFinish,
                Finish = s.Finish,
                ActualFinish = s.ActualFinish,
                MilestoneCategoryName = s.MilestoneCategoryName,
                MilestoneSubCategoryName = s.MilestoneSubCategoryName,
                MilestoneTitle = s.MilestoneTitle,
                MilestoneTypeName = s.MilestoneTypeName,
                ShamsiFinish = s.ShamsiFinish
            }).ToList();
            List<PMIS.APIService.HelperClass.xls.SheetData> SheetsData = new List<PMIS.APIService.HelperClass.xls.SheetData>();
            // Everything goes onto one sheet named WeeklyReport, filled from a DataTable built
            // from the projected list.
            SheetsData.Add(new PMIS.APIService.HelperClass.xls.SheetData { Data = ALLData.ToDataTable(), SheetName = "WeeklyReport" });
            // Built with an empty worksheet list. The sheet contents come from SheetsData, passed
            // to SaveDataToTemplateExcel below.
            ExcelExport ExcelExport = new ExcelExport(workSheetList, "");

            PMIS.Domain.Entities.WeeklyReport.WeeklyReport WeeklyReport;
            string SubTitle;
            try
            {
                WeeklyReport = _unitofWork.WeeklyReportExtend.GetByGUID(FilterWR_ProjectMilestone.WeeklyReportGUID);
                SubTitle = "";
                // The subtitle joins the project subject, the report number in parentheses and the
                // Shamsi report date. For example, subject "X" and number 12 give "X (12) "
                // followed by spaces, a label and the date.
                SubTitle += WeeklyReport.Project.ProjectSubject;
                SubTitle += " (" + WeeklyReport.WeeklyReportNo + ") ";
                SubTitle += "    " + "تاریخ گزارش: " + WeeklyReport.ReportShamsiDate;

                // The numeric arguments are forwarded unchanged to the template writer. The
                // returned bytes are the finished workbook.
                excel = ExcelExport.SaveDataToTemplateExcel(fileInfo, SheetsData, SubTitle, 3, 0);
            }

            catch (Exception ex)
            {
                throw ex;
            }

            // The download name is fixed for every export. The content type is the standard one
            // for .xlsx workbooks.
            string fileName = "File.xlsx";
            string fileType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
            var returnData = await Task.Run(() => this.File(excel, fileType, fileName));

            return returnData;
        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody] WR_ProjectMilestoneGeneral WR_ProjectMilestoneGeneral)
        {
            // Stamps the payload with the caller's GUID before saving, so SaveData attributes
            // changes to the signed-in user.
            WR_ProjectMilestoneGeneral.UserGUID = HttpContext.User.GetUserGUID();
            var UploadFolder = _config["FoldersPath:UploadFolder"];
            var EvidencePath = _config["FoldersPath:EvidencePath"];

            // Both folder settings travel with the payload into SaveData. It reports its outcome
            // through an ErrorMessage instead of an exception.
            ErrorMessage ErrorMessage = _unitofWork.WR_ProjectMilestoneExtend.SaveData(WR_ProjectMilestoneGeneral, UploadFolder, EvidencePath);
            // Any positive Code yields 400 with the message text. Zero or a negative Code yields
            // 200 with the same message wrapped in an object.
            if (ErrorMessage.Code > 0)
            {
                var returnData1 = await Task.Run(() => BadRequest(ErrorMessage.Message));
                return returnData1;
            }
            var returnData = await Task.Run(() => Ok(new { Message = ErrorMessage.Message }));

            return returnData;
        }





        [DisableRequestSizeLimit]

        [Route("UploadDocs/{WeeklyReportGUID}/{UserGUID}")]
        [HttpPost]
        public async Task<IActionResult> UploadDocs(Guid WeeklyReportGUID, Guid UserGUID)
        {
            string FileExtention = "";
            var FilesFolder = _config["FoldersPath:UploadFolder"];
            PMIS.Domain.Entities.Athuntication.User user = _unitofWork.UserExtend.GetByGUID(HttpContext.User.GetUserGUID());

            // Admins always get version 1. Other users take their user type's Version, or 0 when
            // it has no value.
            int Version = user.UserTypeID == (int)CommonPMIS.UserTypeEnum.Admin ? 1 : user.UserType.Version.HasValue ? user.UserType.Version.Value : 0;
            var WeeklyReport = _unitofWork.WeeklyReportExtend.GetByGUID(WeeklyReportGUID);
            // If no files are posted, the loop never runs and the response is this empty-Guid
            // string with no extension.
            string filename = Guid.Empty.ToString();
            foreach (var file in Request.Form.Files)
            {
                FileExtention = Path.GetExtension(file.FileName).ToLower();
                // The name is week number, version and a fresh GUID joined by underscores. For
                // example, week 7 and version 2 give "7_2_<guid>", and the lowercased original
                // extension is appended.
                filename = WeeklyReport.WeekNo + "_" + Version + "_" + Guid.NewGuid().ToString();

                // Zero-length files still get a generated name, but nothing is written for them.
                if (file.Length > 0)
                {
                    // FileMode.Create overwrites any existing file of the same name. The random
                    // GUID part keeps names distinct between uploads.
                    using (var filestream = new FileStream(Path.Combine(FilesFolder, filename + FileExtention), FileMode.Create))
                    {
                        file.CopyTo(filestream);
                    }
                }
            }

            // Name and extension are overwritten on every pass, so with several files only the
            // last file's name is returned.
            var returnData = await Task.Run(() => Json(filename + FileExtention));

            return returnData;

        }
        [HttpGet("ProjectMilestionViewHistory/{WRProjectMilestonGUID}/{UserTypeID}")]
        public async Task<IActionResult> ProjectMilestionViewHistory(Guid WRProjectMilestonGUID, int UserTypeID)
        {
            // The history is fetched for the given user type. Count uses a null-conditional call,
            // so a null list yields a null count rather than an error.
            List<ViewProjectMilestonHistory> listProjectMilestons = _unitofWork.WR_ProjectMilestoneExtend.ShowHistory(WRProjectMilestonGUID, UserTypeID);
            var returnData = await Task.Run(() => Json(new
            {
                list = listProjectMilestons,
                count = listProjectMilestons?.Count()
            }));

            return returnData;
        }
    }
}
