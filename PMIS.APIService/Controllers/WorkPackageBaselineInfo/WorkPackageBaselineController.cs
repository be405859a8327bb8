/*
 * Exposes authorized HTTP endpoints for work package baselines: listing a plan revision's
 * baselines for the planning grid, saving edited baselines, and a round trip through Excel. The
 * download builds a workbook from a template with one MasterPlan sheet plus one sheet per numbered
 * work package, holding weekly plan and actual percentages. The upload reads a workbook in that
 * same layout and writes the dates, prices and weekly plan rows back onto the baseline entities.
 * All data access goes through the injected unit of work, and changes are persisted only when
 * Complete is called.
 */
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using OfficeOpenXml;
using PMIS.APIService.HelperClass;
using PMIS.APIService.HelperClass.xls;
using PMIS.Domain.Entities;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Domain.Repository;
using PMIS.Infrastructure;
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.ProjectInfo;
using PMIS.Infrastructure.ViewModels.WeeklyReport;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace PMIS.APIService.Controllers.WorkPackageBaselineInfo
{
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class WorkPackageBaselineController : Controller
    {
        /// <summary>
        /// Shared entry point to the repositories; edits made through it are saved only by
        /// Complete.
        /// </summary>
        private readonly IUnitOfWork _unitofWork;

        private readonly IMapper _mapper;

        public WorkPackageBaselineController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        /// <summary>
        /// Returns the grid rows and their count for one project and plan revision, optionally
        /// narrowed by the filter header; an empty project GUID yields a bare 200 with no body.
        /// </summary>
        [HttpGet("GetAllWorkPackageBaselineByProjectGUIDProjectReplaneGUIDForPlannig/{ProjectGUID}/{ProjectReplanGUID}/{IsWbs}")]
        public async Task<IActionResult> GetAllWorkPackageBaselineByProjectGUIDProjectReplaneGUIDForPlannig(Guid ProjectGUID, Guid ProjectReplanGUID, bool IsWbs, [FromHeader] HelperClass.HeaderHelper HeaderHelper)
        {
            if (ProjectGUID == Guid.Empty) return await Task.Run(() => { return (OkResult)Ok(); });
            IQueryable<WorkPackageBaselineForGrid> AllWorkPackageBaseline = _unitofWork.WorkPackageBaselineExtend.GetAllWorkPackageBaselineByProjectGUIDProjectReplaneGUIDForPlannig(ProjectGUID, ProjectReplanGUID, IsWbs);
            // The header may carry the literal text "null" as well as being absent or empty, and
            // all three mean no filter. Otherwise rows are kept whose WorkPackageName contains the
            // filter text.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
                AllWorkPackageBaseline = AllWorkPackageBaseline.Where(w => w.WorkPackageName.Contains(HeaderHelper.filter));
            // Counting and listing run the query separately; with no paging applied, TotalCount
            // always equals the number of rows in Data.
            int TotalCount = AllWorkPackageBaseline.Count();
            var ToReturn = AllWorkPackageBaseline.ToList();
            return await Task.Run(() => { return (JsonResult)Json(new { Data = ToReturn, TotalCount = TotalCount }); });
        }

        /// <summary>
        /// Same response shape as the project-scoped listing, but selected by plan revision alone
        /// and with no name filter; an empty revision GUID yields a bare 200.
        /// </summary>
        [HttpGet("GetAllWorkPackageBaselineByProjectReplaneGUIDForPlannig/{ProjectReplanGUID}/{IsWbs}")]
        public async Task<IActionResult> GetAllWorkPackageBaselineByProjectReplaneGUIDForPlannig(Guid ProjectReplanGUID, bool IsWbs, [FromHeader] HelperClass.HeaderHelper HeaderHelper)
        {
            if (ProjectReplanGUID == Guid.Empty) return await Task.Run(() => { return (OkResult)Ok(); });
            var AllWorkPackageBaseline = _unitofWork.WorkPackageBaselineExtend.GetAllWorkPackageBaselineByProjectReplaneGUIDForPlannig(ProjectReplanGUID, IsWbs);
            int TotalCount = AllWorkPackageBaseline.Count();
            var ToReturn = AllWorkPackageBaseline.ToList();
            return await Task.Run(() => { return (JsonResult)Json(new { Data = ToReturn, TotalCount = TotalCount }); });
        }

        [HttpGet("{GUID}")]
        public async Task<IActionResult> Get(Guid GUID)
        {
            return Ok();
        }

        /// <summary>
        /// Saves a batch of edited baselines in one request and returns SaveData's integer result
        /// as JSON.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> Post([FromBody]List<PMIS.Infrastructure.ViewModels.ProjectInfo.WorkPackageBaseline> WorkPackageBaselines)
        {
            if (!ModelState.IsValid) return await Task.Run(() => { return (BadRequestResult)BadRequest(); });

            // A result of 1 means the revision is closed to edits, and the request is rejected
            // with an error message before anything is committed. Any other value continues to the
            // commit.
            int ToReturn = _unitofWork.WorkPackageBaselineExtend.SaveData(WorkPackageBaselines);
            if (ToReturn == 1) return await Task.Run(() => { return (BadRequestObjectResult)BadRequest("این برنامه بسته شده است و قابل تغییر نمیباشد"); });


            // Complete reporting zero saved rows is treated as a failure and returned as a plain
            // 400.
            if (_unitofWork.Complete() == 0) return await Task.Run(() => { return (BadRequestResult)BadRequest(); });
            return await Task.Run(() => { return (JsonResult)Json(ToReturn); });

        }

        [HttpPut("{GUID}")]
        public async Task<IActionResult> Put(Guid GUID, [FromBody] PMIS.Infrastructure.ViewModels.ProjectInfo.WorkPackageBaseline WorkPackageBaseline)
        {
            return Ok();
        }

        [HttpDelete("{GUID}")]
        public async Task<IActionResult> Delete(Guid GUID)
        {
            return Ok();
        }

        /// <summary>
        /// Builds the plan workbook for one revision: a MasterPlan sheet of baseline dates and
        /// prices, followed by one sheet per work package listing each week's planned and actual
        /// percent complete. UploadFile reads back sheets with these names and column positions.
        /// </summary>
        [HttpGet]
        [DisableRequestSizeLimit]
        [Route("DownloadExcelFile/{ProjectReplaneGUID}/{isWBS}")]
        public async Task<FileResult> DownloadExcelFile(Guid ProjectReplaneGUID, bool isWBS)
        {
            byte[] excel = null;
            // The template path is relative, so it resolves against the process working directory.
            FileInfo existingFile = new FileInfo("PlanTemplate.xlsx");
            ExcelPackage package = new ExcelPackage(existingFile);
            List<string> list = new List<string>();
            List<string> list2 = new List<string>();
            List<xlsWorksheet> sheets = new List<xlsWorksheet>();

            List<WorkPackageBaselineForExcelTemp> xRes = _unitofWork.WorkPackageBaselineExtend.GetAllWorkPackageBaselineByProjectReplaneGUIDForExcel(ProjectReplaneGUID, isWBS);

            // Projects the temp rows into the export shape, leaving out WorkPackageBaselineID. The
            // weekly lookup below still reads that ID from the untrimmed xRes rows.
            List<WorkPackageBaselineForExcel> WPRes = xRes.Select(s => new WorkPackageBaselineForExcel
            {
                WorkPackageGUID = s.WorkPackageGUID,
                WorkPackageName = s.WorkPackageName,
                WorkPackageNo = s.WorkPackageNo,
                WpBaselineFinish = s.WpBaselineFinish,
                WpBaselineShamsiFinish = s.WpBaselineShamsiFinish,
                WpBaselineShamsiStart = s.WpBaselineShamsiStart,
                WpBaselineStart = s.WpBaselineStart,
                WpPrice = s.WpPrice
            }).ToList();
            List<SheetData> Sheets = new List<SheetData>();
            Sheets.Add(new SheetData { Data = MyType.ToDataTable(WPRes), SheetName = "MasterPlan" });

            // The project is reached through the revision, so an unknown revision GUID fails here.
            // Weekly actuals are fetched once for the whole project and matched in memory inside
            // the loop.
            var ProjectReplan = _unitofWork.ProjectReplanExtend.GetByGUID(ProjectReplaneGUID);
            var Project = ProjectReplan.Project;
            List<WR_WorkPackageExecutorValue> WeeklyPackageReports = _unitofWork.WR_WorkPackageExtend.GetAllWeeklyReportExecutorValue(Project.GUID.Value, isWBS);
            List<PMIS.Infrastructure.ViewModels.ProjectInfo.WorkPackageWeeklyPlanProgress> ws;
            List<WorkPackageWeeklyPlanProgressForExcel> WPWPP = new List<WorkPackageWeeklyPlanProgressForExcel>();
            foreach (WorkPackageBaselineForExcelTemp Package in xRes)
            {
                // Rows numbered "--" get no weekly sheet, so only real work package numbers become
                // sheet names. Upload matches sheets to work packages by that same number.
                if (Package.WorkPackageNo != "--")
                {
                    ws = _unitofWork.WorkPackageWeeklyPlanProgressExtend.GetAllWorkPackageWeeklyPlanProgressByWorkPackageBaselineID(Project.GUID.Value, Package.WorkPackageBaselineID, ProjectReplaneGUID);
                    // The list is rebuilt for each package so each sheet holds only that package's
                    // weeks.
                    WPWPP = new List<WorkPackageWeeklyPlanProgressForExcel>();
                    foreach (PMIS.Infrastructure.ViewModels.ProjectInfo.WorkPackageWeeklyPlanProgress cAllWorkPackageWeeklyPlanProgress in ws)
                    {

                        // The actual value is the first weekly report matching both the package
                        // GUID and the week number, or null when that week has no report. For
                        // example, plan week 12 with no week-12 report leaves the Real column
                        // empty.
                        decimal? realPercentComplete = WeeklyPackageReports.Where(w => w.WorkPackageGUID == Package.WorkPackageGUID && w.WeekNo == cAllWorkPackageWeeklyPlanProgress.WeekNO).FirstOrDefault()?.ActualPercentComplete;
                        WPWPP.Add(new WorkPackageWeeklyPlanProgressForExcel
                        {
                            WeekDateShamsi = cAllWorkPackageWeeklyPlanProgress.WeekDate,
                            WeekDate = MyType.CGregorian(cAllWorkPackageWeeklyPlanProgress.WeekDate),
                            WeekNO = cAllWorkPackageWeeklyPlanProgress.WeekNO,
                            PlanPercentComplete = cAllWorkPackageWeeklyPlanProgress.PlanPercentComplete,
                            RealPercentComplete = realPercentComplete
                        });
                    }
                    // The sheet is named by the package number, which places it after MasterPlan
                    // in the order packages were returned.
                    Sheets.Add(new SheetData { Data = MyType.ToDataTable(WPWPP.ToList()), SheetName = Package.WorkPackageNo });
                }
            }

            // The worksheet data goes to SaveExcel through Sheets below, not through this
            // constructor argument.
            ExcelExport EE = new ExcelExport(sheets, "");
            try
            {
                string ExcellSheetHeaderName;
                {
                    ExcellSheetHeaderName = "";
                    // The title line joins fixed labels with the project subject, the revision
                    // name, its Persian start and end dates and the number of project report
                    // periods, each piece followed by a space.
                    ExcellSheetHeaderName = "بسته های کاری پروژه ";
                    ExcellSheetHeaderName += Project.ProjectSubject + " ";
                    ExcellSheetHeaderName += "ویراست: " + ProjectReplan.Name + " ";
                    ExcellSheetHeaderName += "شروع برنامه: " + ProjectReplan.StartShamsiDate + " ";
                    ExcellSheetHeaderName += "پایان برنامه: " + ProjectReplan.EndShamsiDate + " ";
                    ExcellSheetHeaderName += "تعداد دوره گزارش: " + Project.ProjectReports.Count().ToString() + " ";
                    excel = EE.SaveExcel(existingFile, list2, Sheets, ExcellSheetHeaderName);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // The download name and MIME type are fixed whatever project or revision was exported.
            string fileName = "GeologyData.xlsx";
            string fileType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";

            return await Task.Run(() => { return File(excel, fileType, fileName); });
        }

        /// <summary>
        /// Reads every uploaded xlsx/xls file in the form and applies its MasterPlan rows and
        /// per-package weekly sheets to this revision's baselines. The rows are changed in place
        /// and saved once per file.
        /// </summary>
        [HttpPost]
        [DisableRequestSizeLimit]
        [Route("UploadFile/{ProjectReplaneGUID}")]
        public async Task<IActionResult> UploadFile(Guid ProjectReplaneGUID)
        {
            var ProjectReplan = _unitofWork.ProjectReplanExtend.GetByGUID(ProjectReplaneGUID);
            // Loads the project's work packages and the baselines of the revision's baseline
            // number once, so every sheet row is matched in memory.
            var AllWorkPackages = _unitofWork.WorkPackages.GetAll().Where(W => W.ProjectID == ProjectReplan.ProjectID).ToList();
            List<PMIS.Domain.Entities.ProjectInfo.WorkPackageBaseline> AllWorkPackageBaselines = _unitofWork.WorkPackageBaselines.GetAll().Where(W => W.WpBaselineNo == ProjectReplan.WpBaselineNo && AllWorkPackages.Select(S => S.ID).Contains(W.WorkPackageID)).ToList();
            string MasterPlanSheetName = "";
            string ProjectCode = "";
            PMIS.Infrastructure.ViewModels.ProjectInfo.WorkPackageWeeklyPlanProgress AllSession = new PMIS.Infrastructure.ViewModels.ProjectInfo.WorkPackageWeeklyPlanProgress();
            List<PMIS.Infrastructure.ViewModels.ProjectInfo.WorkPackageWeeklyPlanProgress> ToReturn = new List<PMIS.Infrastructure.ViewModels.ProjectInfo.WorkPackageWeeklyPlanProgress>();
            // The extension is lowercased before comparison, so ".XLSX" is accepted; files with
            // other extensions or zero length are skipped silently.
            List<string> ExtentionAllow = new List<string> { ".xlsx", ".xls" };
            int AllCount = 0; decimal TotalPrice = 0;
            foreach (var FormFile in Request.Form.Files)
            {
                string FileExtention = Path.GetExtension(FormFile.FileName).ToLower();
                if (ExtentionAllow.Where(x => x == FileExtention).Count() > 0)
                    if (FormFile.Length > 0)
                    {
                        using (var ms = new MemoryStream())
                        {
                            // The upload is buffered into a byte array and reopened as a fresh
                            // stream for ExcelPackage.
                            FormFile.CopyTo(ms);
                            var fileBytes = ms.ToArray();
                            var listx = new List<string>();
                            {
                                using (var stream = new MemoryStream(fileBytes))
                                {
                                    using (ExcelPackage package = new ExcelPackage(stream))
                                    {
                                        foreach (var worksheet in package.Workbook.Worksheets)
                                        {
                                            if (worksheet.Name == "MasterPlan")
                                            {
                                                // Data starts two rows below the top of the used
                                                // range, so if that range begins at row 1, reading
                                                // starts at row 3. Rows with an empty first cell are
                                                // ignored.
                                                for (int i = worksheet.Dimension.Start.Row + 2; i <= worksheet.Dimension.End.Row; i++)
                                                {
                                                    AllSession = new PMIS.Infrastructure.ViewModels.ProjectInfo.WorkPackageWeeklyPlanProgress();
                                                    if (worksheet.Cells[i, 1].Value != null)
                                                    {
                                                        // Column 1 holds the work package GUID, and only
                                                        // packages of this project can match; an unknown
                                                        // GUID leaves the row unapplied.
                                                        PMIS.Domain.Entities.ProjectInfo.WorkPackage WorkPackage = AllWorkPackages.Where(w => w.GUID == MyType.CGuid(worksheet.Cells[i, 1].Value)).FirstOrDefault();
                                                        PMIS.Domain.Entities.ProjectInfo.WorkPackageBaseline WorkPackageBaseline = AllWorkPackageBaselines.Where(
                                                            w => WorkPackage != null
                                                                 && w.WorkPackageID == WorkPackage.ID
                                                                 && w.WpBaselineNo == ProjectReplan.WpBaselineNo
                                                                ).FirstOrDefault();
                                                        if (WorkPackageBaseline != null && WorkPackage != null)
                                                        {
                                                            // Columns 5, 7 and 8 are read as Gregorian start,
                                                            // Gregorian finish and price. The Persian strings
                                                            // are derived from the dates rather than read from
                                                            // the sheet.
                                                            DateTime WpBaselineStart = Convert.ToDateTime(worksheet.Cells[i, 5].Value), WpBaselineFinish = Convert.ToDateTime(worksheet.Cells[i, 7].Value); decimal WpPrice = MyType.CDecimal(worksheet.Cells[i, 8].Value);
                                                            string WpBaselineShamsiStart = MyType.CPersian(WpBaselineStart); string WpBaselineShamsiFinish = MyType.CPersian(WpBaselineFinish);
                                                            // The start must fall inside the revision's dates
                                                            // and the finish must not precede the revision
                                                            // start, but the finish may go past the revision
                                                            // end. Rows outside these bounds are left unchanged.
                                                            if (WpBaselineStart >= ProjectReplan.StartDate && WpBaselineStart <= ProjectReplan.EndDate && WpBaselineFinish >= ProjectReplan.StartDate)
                                                            {
                                                                // Packages whose WorkPackageTypeID is 0 keep their
                                                                // existing dates and price even when the row passes
                                                                // the date checks.
                                                                if (WorkPackage.WorkPackageTypeID != 0)
                                                                {
                                                                    WorkPackageBaseline.WpBaselineStart = WpBaselineStart;
                                                                    WorkPackageBaseline.WpBaselineShamsiStart = WpBaselineShamsiStart;
                                                                    WorkPackageBaseline.WpBaselineFinish = WpBaselineFinish;
                                                                    WorkPackageBaseline.WpBaselineShamsiFinish = WpBaselineShamsiFinish;
                                                                    WorkPackageBaseline.WpPrice = WpPrice;
                                                                }
                                                            }
                                                        }
                                                    }

                                                }
                                            }
                                            else
                                            {
                                                // Any sheet other than MasterPlan is matched to a
                                                // work package by its name equal to WorkPackageNo;
                                                // sheets naming no package are skipped.
                                                PMIS.Domain.Entities.ProjectInfo.WorkPackage cWorkPackage = AllWorkPackages.Where(w => w.WorkPackageNo == worksheet.Name).FirstOrDefault();
                                                if (cWorkPackage != null)
                                                {
                                                    PMIS.Domain.Entities.ProjectInfo.WorkPackageBaseline cWorkPackageBaseline = AllWorkPackageBaselines.Where(w => w.WorkPackageID == cWorkPackage.ID).FirstOrDefault();
                                                    // The bounds are read before the weekly rows are
                                                    // replaced. They are the values held on the entity
                                                    // at this point, which includes any MasterPlan
                                                    // change made earlier in the same workbook.
                                                    var BaselineStart = cWorkPackageBaseline.WpBaselineStart;
                                                    var BaselineFinish = cWorkPackageBaseline.WpBaselineFinish;
                                                    // Existing weekly rows are cleared and rebuilt from
                                                    // the sheet, so weeks missing from the sheet are
                                                    // dropped instead of kept.
                                                    cWorkPackageBaseline.WorkPackageWeeklyPlanProgresses.Clear();
                                                    for (int i = worksheet.Dimension.Start.Row + 2; i <= worksheet.Dimension.End.Row; i++)
                                                    {
                                                        if (worksheet.Cells[i, 1].Value != null)
                                                        {
                                                            // Columns 1, 3 and 4 give week number, Gregorian
                                                            // week date and planned percent; the Persian date in
                                                            // column 2 is not read.
                                                            int WeekNo = MyType.CInt(worksheet.Cells[i, 1].Value);
                                                            DateTime Week = Convert.ToDateTime(worksheet.Cells[i, 3].Value);
                                                            decimal Plan = MyType.CDecimal(worksheet.Cells[i, 4].Value);
                                                            // Plan values are clamped to the baseline window:
                                                            // with a baseline of 1 Jan to 31 Mar, a week dated 7
                                                            // Apr with 80 in the sheet is stored as 100, and a
                                                            // week dated 20 Dec is stored as 0.
                                                            if (Week < BaselineStart) Plan = 0;
                                                            if (Week > BaselineFinish) Plan = 100;
                                                            cWorkPackageBaseline.WorkPackageWeeklyPlanProgresses.Add(new PMIS.Domain.Entities.ProjectInfo.WorkPackageWeeklyPlanProgress() { PlanPercentComplete = Plan, ReportPeriodTypeID = null, WeeklyPlanPercent = null, WeekNo = WeekNo, WorkPackageBaselineID = cWorkPackageBaseline.ID });
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // Runs once per file after all its worksheets are
                                        // processed, saving the baseline and weekly changes
                                        // together.
                                        _unitofWork.Complete();
                                    }
                                }
                            }
                        }
                    }
            }

            // Nothing in this method adds to ToReturn, so the response body is an empty JSON
            // array.
            return await Task.Run(() => { return (JsonResult)Json(ToReturn); });
        }

    }
}
