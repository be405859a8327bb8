/*
 * Serves the authorized, CORS-enabled endpoints under api/WellMilestoneProgress for well milestone
 * progress inside a weekly report: listing, exporting to Excel, saving, uploading evidence files
 * and reading history. Each action does its work through the unit-of-work repositories, and
 * configuration supplies the folder paths and download URLs they need. For listing, exporting and
 * saving, the user GUID in the request body is replaced with the one from the signed-in user's
 * claims before the repository is called. Uploads write into the same configured upload folder
 * that the save action passes to the repository.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using OfficeOpenXml;
using PMIS.APIService.HelperClass.xls;
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.WeeklyReport;
using PMIS.Domain.Repository;
using PMIS.Infrastructure;
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.Drill;
using PMIS.Infrastructure.ViewModels.WeeklyReport;
using System.Collections.Generic;
using PMIS.APIService.HelperClass;

namespace PMIS.APIService.Controllers.WellMilestoneProgress
{
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class WellMilestoneProgressController : Controller
    {
        /// <summary>
        /// Injected per request; the configuration supplies every folder path and URL used below,
        /// read by key on each call.
        /// </summary>
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;
        private readonly IConfiguration _config;
        public WellMilestoneProgressController(IMapper mapper,
            IUnitOfWork unitOfWork,
            IHttpContextAccessor httpContextAccessor,
            IConfiguration config)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
            _config = config;
        }

        [HttpPost("GetAllByProjectGUIDWeeklyReportGUID")]
        public async Task<IActionResult> GetAllByProjectGUIDWeeklyReportGUID([FromBody] FilterWellMilestoneProgress FilterWellMilestoneProgress)
        {
            // Both URLs go to the repository with the filter; the export action passes empty
            // strings in their place.
            string downloadWellMilestoneEvidence = _config["FoldersPath:WellEvidenceDownloadURL"];
            string downloadPreviewURL = _config["FoldersPath:PreviewDownloadURL"];

            // A missing or unbindable body returns 400 before any repository call.
            if (FilterWellMilestoneProgress == null)
                return await Task.Run(() => BadRequest());
            // Overwrites any client-supplied value, so the query runs for the signed-in user.
            FilterWellMilestoneProgress.UserGUID = HttpContext.User.GetUserGUID();

            WellMilestoneProgressGeneral WellMilestoneProgress = _unitofWork.WellMilestoneProgressExtend.GetAllByProjectGUIDWeeklyReportGUID(FilterWellMilestoneProgress, downloadWellMilestoneEvidence, downloadPreviewURL);
            string Comment = "";

            // The response wraps the progress rows with the week's closed flag.
            return await Task.Run(() => Json(new { AllWellMilestoneProgress = WellMilestoneProgress.WellMilestoneProgresses, IsClosed = WellMilestoneProgress.WeekIsClose, Comment = Comment }));
        }

        [DisableRequestSizeLimit]
        [HttpPost("DownloadExcelFile")]
        public async Task<FileResult> DownloadExcelFile([FromBody] FilterWellMilestoneProgress FilterWellMilestoneProgress)
        {
            FilterWellMilestoneProgress.UserGUID = HttpContext.User.GetUserGUID();
            byte[] excel;

            // A relative path, so the template is looked up from the process's current working
            // directory.
            FileInfo excelFile = new FileInfo("ExportWRWellMilestoneProgressTemplate.xlsx");
            var package = new ExcelPackage(excelFile);


            List<xlsWorksheet> xlsWorksheets = new List<xlsWorksheet>();

            WellMilestoneProgressGeneral WellMilestoneProgress = _unitofWork.WellMilestoneProgressExtend.GetAllByProjectGUIDWeeklyReportGUID(FilterWellMilestoneProgress, "", "");
            // Only these eight fields reach the spreadsheet, so ToDataTable builds its columns
            // from the export type rather than the full progress row.
            List<WellMilestoneProgressForExport> WellMilestoneProgressForExports =
                WellMilestoneProgress.WellMilestoneProgresses.Select(s => new WellMilestoneProgressForExport
                {
                    BaselineFinish = s.BaselineFinish,
                    BaselineShamsiFinish = s.BaselineShamsiFinish,
                    WellName = s.WellName,
                    Finish = s.Finish,
                    ActualFinish = s.ActualFinish,
                    ShamsiFinish = s.ShamsiFinish,
                    WellMilestoneName = s.WellMilestoneName,
                    WellMilestoneTypeCategoryName = s.WellMilestoneTypeCategoryName,
                }).ToList();


            List<SheetData> sheetDatas = new List<SheetData>();
            sheetDatas.Add(new SheetData { Data = WellMilestoneProgressForExports.ToDataTable(), SheetName = "WeeklyReport" });


            // The export helper is given an empty worksheet list; the data reaches it through
            // sheetDatas in the save call.
            ExcelExport export = new ExcelExport(xlsWorksheets, "");
            Domain.Entities.WeeklyReport.WeeklyReport WeeklyReport;
            string caption = null;
            try
            {
                WeeklyReport = this._unitofWork.WeeklyReportExtend.GetByGUID(FilterWellMilestoneProgress.WeeklyReportGUID);
                caption = "";
                // The caption is the project subject, the report number in parentheses, then a
                // Persian "report date" label and the report's Shamsi date.
                caption = caption + WeeklyReport.Project.ProjectSubject + " (" + WeeklyReport.WeeklyReportNo + ") " + "    تاریخ گزارش: " + WeeklyReport.ReportShamsiDate;

                excel = export.SaveDataToTemplateExcel(excelFile, sheetDatas, caption, 3, 0);
            }
            catch (Exception ex)
            {
                throw ex;
            }


            // Every download gets the same fixed name, whatever the report.
            string fileName = "File.xlsx";

            string fileType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
            return await Task.Run(() => File(excel, fileType, fileName));
        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody] WellMilestoneProgressGeneral WellMilestoneProgressGeneral)
        {
            WellMilestoneProgressGeneral.UserGUID = HttpContext.User.GetUserGUID();
            string Folder = _config["FoldersPath:UploadFolder"];
            string progressImag = _config["FoldersPath:WellEvidencePath"];
            ErrorMessage ToReturn = _unitofWork.WellMilestoneProgressExtend.SaveData(WellMilestoneProgressGeneral, Folder, progressImag);

            // A positive code marks a failure and turns the repository's message into a 400; zero
            // or less returns 200 with the message.
            if (ToReturn.Code > 0)
                return await Task.Run(() => BadRequest(ToReturn.Message));

            return await Task.Run(() => Ok(new { Message = ToReturn.Message }));
        }

        [HttpPost]
        [DisableRequestSizeLimit]
        [Route("UploadDocs/{WeeklyReportGUID}/{UserGUID}")]
        public async Task<IActionResult> UploadDocs(Guid WeeklyReportGUID, Guid UserGUID)
        {
            string FileExtention = "";

            string pathToSave = @_config["FoldersPath:UploadFolder"];
            User user = _unitofWork.UserExtend.GetByGUID(HttpContext.User.GetUserGUID());
            // User type 1 stays 1; any other type uses its UserType.Version, falling back to 1
            // when that is null. For example, type 3 with version 2 gives 2.
            int UserTypeID = user.UserTypeID == 1 ? 1 : user.UserType.Version.HasValue ? user.UserType.Version.Value : 1;
            Domain.Entities.WeeklyReport.WeeklyReport Report = _unitofWork.WeeklyReportExtend.GetByGUID(WeeklyReportGUID);
            // The empty GUID is the starting value, so a request with no files returns its text
            // with no extension.
            string filename = Guid.Empty.ToString();
            // Each file gets a fresh name, but only the last file's name and extension are
            // returned.
            foreach (var file in Request.Form.Files)
            {
                // Takes everything from the last dot on and lowercases it, dot included:
                // "Photo.JPG" gives ".jpg", and a name without a dot gives "".
                FileExtention = file.FileName.LastIndexOf('.') < 0 ? "" : file.FileName.Substring(file.FileName.LastIndexOf('.'), (file.FileName.Length - file.FileName.LastIndexOf('.'))).ToLower();
                // The name is built as week number, user type ID and a new GUID, so week 12 and
                // type 2 give "12_2_<guid>".
                filename = Report.WeekNo.ToString() + "_" + UserTypeID.ToString() + "_" + Guid.NewGuid().ToString();
                // Empty files still produce a name above but are never written to disk.
                if (file.Length > 0)
                {
                    // FileMode.Create overwrites any existing file with the same name.
                    using (var fileStream = new FileStream(Path.Combine(pathToSave, filename + FileExtention), FileMode.Create))
                    {
                        file.CopyTo(fileStream);
                    }
                }
            }
            return await Task.Run(() => Json(filename.ToString() + FileExtention));
        }

        [HttpGet("WellMilestionViewHistory/{WRProjectMilestonGUID}/{UserTypeID}")]
        public async Task<IActionResult> WellMilestionViewHistory(Guid WRProjectMilestonGUID, int UserTypeID)
        {
            List<ViewProjectMilestonHistory> listProjectMilestons = _unitofWork.WellMilestoneProgressExtend.ShowHistory(WRProjectMilestonGUID, UserTypeID);
            // If the repository returns null, both listProjectMilestons and rowCount are
            // serialized as null through the null-conditional Count.
            return await Task.Run(() => Json(new { listProjectMilestons = listProjectMilestons, rowCount = listProjectMilestons?.Count() }));
        }
    }
}
