/*
 * Lets authenticated users read, export and save well status report rows for a project's weekly
 * report, through the unit of work's well status report repository. The list endpoint returns the
 * rows together with the week's closed flag. The Excel export projects the rows into a flat export
 * shape and writes them into a template, under a header built from the weekly report's project
 * subject, number and date. Saving replaces the payload's user GUID with the caller's, and the
 * repository's error code decides whether the response is 400 or 200.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using PMIS.Infrastructure;
using PMIS.Infrastructure.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using PMIS.APIService.HelperClass.xls;
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.Drill;
using PMIS.Domain.Repository;
using PMIS.Infrastructure.ViewModels.Drill;
using PMIS.Infrastructure.ViewModels.General;
using PMIS.APIService.HelperClass;

namespace PMIS.APIService.Controllers.Drill
{
    /// <summary>
    /// Authentication is required; the route base is api/WellStatusReport, with the "PMISPolicy"
    /// CORS policy applied.
    /// </summary>
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class WellStatusReportController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;

        public WellStatusReportController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }


        [HttpGet("GetAllByProjectGUIDWeeklyReportGUID/{ProjectGUID}/{WeeklyReportGUID}/{UserGUID}/{ViewForUserType}")]
        public async Task<IActionResult> GetAllByProjectGUIDWeeklyReportGUID(Guid ProjectGUID, Guid WeeklyReportGUID, Guid UserGUID, int ViewForUserType)
        {
            // Rows are requested for the authenticated principal's GUID and the requested viewer
            // type.
            var WellStatusReports = _unitofWork.WellStatusReportExtend.GetAllByProjectGUIDWeeklyReportGUID(ProjectGUID, WeeklyReportGUID, HttpContext.User.GetUserGUID(), ViewForUserType);
            // The response exposes the row list as WellStatusReports and the closed flag as
            // weekIsClose; a null repository result throws on this property access.
            return await Task.Run(() => Json(new
            {
                WellStatusReports = WellStatusReports.WellStatusReports,
                weekIsClose = WellStatusReports.WeekIsClose,
            }));
        }


        [HttpGet]
        [Route("DownloadExcelFile/{ProjectGUID}/{WeeklyReportGUID}/{UserGUID}/{ViewForUserType}")]
        [DisableRequestSizeLimit]
        public async Task<FileResult> DownloadExcelFile(Guid ProjectGUID, Guid WeeklyReportGUID, Guid UserGUID, int ViewForUserType)
        {
            // The template name is relative, so it is resolved from the process's current working
            // directory.
            string reportTemplatePath = "ExportWRWellStatusReportTemplate.xlsx";
            FileInfo template = new FileInfo(reportTemplatePath);
            ExcelPackage package = new ExcelPackage(template);
            var dataColumns = new List<string>();
            var columns = new List<string>();
            var sheets = new List<xlsWorksheet>();

            var data = _unitofWork.WellStatusReportExtend.GetAllByProjectGUIDWeeklyReportGUID(ProjectGUID
                , WeeklyReportGUID, HttpContext.User.GetUserGUID(), ViewForUserType);
            // Nine fields per row are copied, including the previous, current and next drilling
            // status names and the planned and achieved depths.
            var forExport = data.WellStatusReports.Select(s => new WellStatusReportForExport
            {
                WellTypeName = s.WellTypeName,
                WellName = s.WellName,
                RigName = s.RigName,
                CurrentWellDrillingStautsName = s.CurrentWellDrillingStautsName,
                DrillDepthPlan = s.DrillDepthPlan,
                DrillDepthProgress = s.DrillDepthProgress,
                PostWellDrillingStautsName = s.PostWellDrillingStautsName,
                PreWellDrillingStautsName = s.PreWellDrillingStautsName,
                WellLocation = s.WellLocation,
            }).ToList();
            List<SheetData> dataSheets = new List<SheetData>();
            // The projected rows become one table for a single sheet named "WeeklyReport".
            dataSheets.Add(new SheetData { Data = forExport.ToDataTable(), SheetName = "WeeklyReport" });
            ExcelExport Exporter = new ExcelExport(sheets, "");

            byte[] excel;
            try
            {
                var mainTable = _unitofWork.WeeklyReportExtend.GetByGUID(WeeklyReportGUID);
                string mainLable = "";
                // The label joins the project subject with the report number in parentheses, then
                // the Persian "report date" label and the Shamsi report date; it throws if the
                // weekly report or its Project is null.
                mainLable += mainTable.Project.ProjectSubject + " (" + mainTable.WeeklyReportNo + ") ";
                mainLable += "    تاریخ گزارش: " + mainTable.ReportShamsiDate;
                // The exporter fills the template with the sheet data and header and returns the
                // file bytes.
                excel = Exporter.SaveDataToTemplateExcel(template, dataSheets, mainLable, 2, 0);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // The download name is always File.xlsx, served with the XLSX content type.
            string fileName = "File.xlsx";
            string fileType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";

            return await Task.Run(() => new FileContentResult(excel, fileType) { FileDownloadName = fileName });
        }

        [HttpGet("GetCurrentWeekPercents/{ProjectGUID}/{WeeklyReportGUID}/{UserGUID}")]
        public async Task<IActionResult> GetCurrentWeekPercents(Guid ProjectGUID, Guid WeeklyReportGUID, Guid UserGUID)
        {
            // Percents come from the well status repository for the signed-in user.
            CurrentWeekPercent CurrentWeekPercents = _unitofWork.WellStatusReportExtend.GetCurrentWeekPercents(ProjectGUID, WeeklyReportGUID, HttpContext.User.GetUserGUID());
            return await Task.Run(() => Json(new
            {
                CurrentWeekPercents = CurrentWeekPercents,
            }));
        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody] WellStatusReportGeneral WellStatusReportGeneral)
        {
            // Whatever UserGUID the client sent is replaced by the authenticated user's GUID.
            WellStatusReportGeneral.UserGUID = HttpContext.User.GetUserGUID();
            // SaveData performs the write and reports the outcome through an ErrorMessage code and
            // text.
            ErrorMessage ErrorMessage = _unitofWork.WellStatusReportExtend.SaveData(WellStatusReportGeneral);
            var weeklyReport = _unitofWork.WeeklyReportExtend.GetByGUID(WellStatusReportGeneral.WeeklyReportGUID);
            var projectReport = _unitofWork.ProjectReportExtend.GetProjectReportByWeeklyReportGUID(WellStatusReportGeneral.WeeklyReportGUID);
            var userType = _unitofWork.UserTypes.Get(WellStatusReportGeneral.ViewForUserTypeID);

            int UserTypeVersion = 0;
            if (userType == null)
            {
                UserTypeVersion = 1;
            }
            else
            {
                UserTypeVersion = userType.Version.Value;
            }

            // Any positive code becomes a 400 carrying the message text.
            if (ErrorMessage.Code > 0)
            {
                return await Task.Run(() => BadRequest(ErrorMessage.Message));
            }

            // Success returns 200 with the message placed under a property named Code.
            return await Task.Run(() => this.Ok(new { Code = ErrorMessage.Message }));
        }

    }
}
