/*
 * Serves authenticated HTTP GET endpoints for weekly project reports. Each action reads from a
 * repository on the shared unit of work and returns JSON, a 400 response or a file. Every result
 * is produced inside Task.Run and awaited. The grid action merges weeks that have a report with
 * weeks that lack one, then filters, counts and pages them. The export action fills an Excel
 * workbook from a template with one week's work-package rows.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using AutoMapper;
using System.Threading.Tasks;
using PMIS.Domain.Repository;
using System.Linq;
using System.Collections.Generic;
using PMIS.APIService.HelperClass;
using System;
using PMIS.Domain.Entities.WeeklyReport;
using PMIS.Infrastructure.ViewModels.WeeklyReport;
using PMIS.Infrastructure.ViewModels;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.APIService.HelperClass.xls;
using System.IO;
using PMIS.Infrastructure;
using OfficeOpenXml;
using System.Drawing;

namespace PMIS.APIService.Controllers.WeeklyReport
{
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class WeeklyReportController : Controller
    {
        /// <summary>
        /// Gives actions access to the WeeklyReportExtend and WR_WorkPackageExtend repositories;
        /// all actions read through this one injected instance.
        /// </summary>
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;
        public WeeklyReportController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }
        [HttpGet]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {
            return await Task.Run(() =>
            {
                return BadRequest();
            });
        }
        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {
            return await Task.Run(() =>
            {
                return BadRequest();
            });
        }
        [HttpGet("GetAllByProjectGUIDForGrid/{ProjectGUID}")]
        public async Task<IActionResult> GetAllByProjectGUIDForGrid(Guid ProjectGUID, [FromHeader] HeaderHelper HeaderHelper)
        {
            // Weeks that already have a report come from one query and weeks still missing one
            // come from another. Both are materialized with ToList before being merged.
            List<WeeklyReportForGrid> ExistWeeklyReport = _unitofWork.WeeklyReportExtend.GetAllByProjectGUIDForGrid(ProjectGUID).ToList();
            List<WeeklyReportForGrid> NoReportExist = _unitofWork.WeeklyReportExtend.GetAllNotExistByProjectGUIDForGrid(ProjectGUID).ToList();
            // Union is lazy, so each later Where, Count and Max re-enumerates the two lists and
            // drops elements that are equal by the type's equality.
            IEnumerable<WeeklyReportForGrid> FinalWeeklyReports = ExistWeeklyReport.Union(NoReportExist);

            int CounterT = 0;
            int MinWeekNotExist = 0;
            // CounterT becomes the highest and MinWeekNotExist the lowest week number lacking a
            // report. If no week lacks one, both stay 0.
            if (FinalWeeklyReports.Where(w => w.ReportExist == false).Count() > 0)
            {
                CounterT = FinalWeeklyReports.Where(w => w.ReportExist == false).Max(m => m.WeekNo);
                MinWeekNotExist = FinalWeeklyReports.Where(w => w.ReportExist == false).Min(m => m.WeekNo);
            }
            // When the highest and lowest missing weeks coincide, FirstNotExistWeek is reported as
            // 0. For missing weeks 5, 6 and 7 the client gets 5; for only week 7 missing, or none
            // missing, it gets 0.
            if (CounterT == MinWeekNotExist)
            {
                MinWeekNotExist = 0;
            }

            // The header filter is skipped when it is null, empty or the literal text "null".
            // Otherwise it matches as a substring of the week number, so "1" keeps weeks 1, 10, 12
            // and 21.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                FinalWeeklyReports = FinalWeeklyReports.Where(w => w.WeekNo.ToString().Contains(HeaderHelper.filter));
            }
            // The total is counted after filtering but before paging, so the client can size its
            // pager from it.
            int TotalCount = FinalWeeklyReports.Count();
            // With a page size of 0 or less, every filtered row is returned in merge order.
            // Otherwise rows are sorted newest week first, then TakeIndex rows are skipped and
            // pageSize rows are taken.
            if (HeaderHelper.pageSize > 0)
            {
                FinalWeeklyReports = FinalWeeklyReports.OrderByDescending(o => o.WeekNo).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }
            return await Task.Run(() =>
            {
                return Json(new
                {
                    CollectionData = FinalWeeklyReports,
                    TotalCount = TotalCount,
                    FirstNotExistWeek = MinWeekNotExist
                });
            });
        }
        [HttpGet("GetAllByProjectGUIDForCombo/{ProjectGUID}")]
        public async Task<IActionResult> GetAllByProjectGUIDForCombo(Guid ProjectGUID)
        {
            // Combo items for the project come straight from the repository and are returned as
            // JSON without paging.
            List<WeeklyReportForCombo> _WeeklyReports = _unitofWork.WeeklyReportExtend.GetAllByProjectGUIDForCombo(ProjectGUID);
            return await Task.Run(() =>
            {
                return Json(_WeeklyReports);
            });
        }
        /// <summary>
        /// Exposed under the GetReportGUID route. It shares the method name of the combo action but
        /// has a different signature. It returns only the GUID of the report matching the project
        /// and week number.
        /// </summary>
        [HttpGet("GetReportGUID/{ProjectGUID}/{WeekNO}")]
        public async Task<IActionResult> GetAllByProjectGUIDForCombo(Guid ProjectGUID, int WeekNO)
        {
            PMIS.Domain.Entities.WeeklyReport.WeeklyReport _WeeklyReport = _unitofWork.WeeklyReportExtend.GetByProjectGUIDWeekNO(ProjectGUID, WeekNO);
            return await Task.Run(() =>
            {
                return Json(_WeeklyReport.GUID);
            });
        }
        [HttpGet("GetWeeklyReportStartDateByWeeklyReportGUID/{WeeklyReportGUID}")]
        public async Task<IActionResult> GetWeeklyReportStartDateByWeeklyReportGUID(Guid WeeklyReportGUID)
        {
            // An empty GUID is rejected with 400 before any repository lookup.
            if (WeeklyReportGUID == Guid.Empty)
            {
                return await Task.Run(() => BadRequest());
            }
            // The start date is the PreEffectiveReportDate of the first project report linked to
            // the weekly report.
            DateTime? StartDate = (_unitofWork.WeeklyReportExtend.GetByGUID(WeeklyReportGUID).ProjectReports.FirstOrDefault().PreEffectiveReportDate);
            return await Task.Run(() =>
            {
                return Json(StartDate);
            });
        }
        [HttpGet("GetWeeklyReportStartAndENDDateByWeeklyReportGUID/{WeeklyReportGUID}")]
        public async Task<IActionResult> GetWeeklyReportStartAndENDDateByWeeklyReportGUID(Guid WeeklyReportGUID)
        {
            if (WeeklyReportGUID == Guid.Empty)
            {
                return await Task.Run(() => BadRequest());
            }
            // Only the first linked project report is used. When there is none, a 400 with a
            // message is returned instead of dates.
            var Dates = (_unitofWork.WeeklyReportExtend.GetByGUID(WeeklyReportGUID).ProjectReports.FirstOrDefault());
            if (Dates == null)
            {
                return await Task.Run(() => BadRequest("عدم توانایی در شناسایی پروژه"));
            }

            // The response carries both the previous and the current effective report dates, so
            // the client gets the report's period.
            return await Task.Run(() => { return Json(new { PreEffectiveReportDate = Dates.PreEffectiveReportDate, EffectiveReportDate = Dates.EffectiveReportDate }); });
        }
        [HttpGet("GetTimeToEnd/{WeeklyReportGUID}/{UserGUID}")]
        public async Task<IActionResult> GetTimeToEnd(Guid WeeklyReportGUID, Guid UserGUID)
        {
            // The user passed to the repository is read from the authenticated principal through
            // GetUserGUID.
            PMIS.Infrastructure.ViewModels.WeeklyReport.TimeToEnd _WeeklyReports = _unitofWork.WeeklyReportExtend.GetTimeToEnd(WeeklyReportGUID, HttpContext.User.GetUserGUID());
            return await Task.Run(() =>
            {
                return Json(_WeeklyReports);
            });
        }
        [HttpGet("GenerateNewReport/{ProjectGUID}/{UserGUID}/{WeekNo}")]
        public async Task<IActionResult> GenerateNewReport(Guid ProjectGUID, Guid UserGUID, int WeekNo)
        {
            PMIS.Infrastructure.ViewModels.ErrorMessage _WeeklyReports = _unitofWork.WeeklyReportExtend.GenerateNewReport(ProjectGUID, HttpContext.User.GetUserGUID(), WeekNo);
            // A positive Code marks failure, and the repository message becomes the 400 body. Any
            // other code yields 200 with the message wrapped in an object.
            if (_WeeklyReports.Code > 0)
            {
                return await Task.Run(() =>
                {
                    return BadRequest(_WeeklyReports.Message);
                });
            }
            return await Task.Run(() =>
            {
                return Ok( new
                {
                    message =_WeeklyReports.Message
                });
            });
        }
        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            return await Task.Run(() =>
            {
                return BadRequest();
            });
        }
        [HttpGet("CheckComponentCompleted/{WeeklyReportGUID}")]
        public async Task<IActionResult> CheckComponentCompleted(Guid WeeklyReportGUID)
        {
            if (WeeklyReportGUID == Guid.Empty)
            {
                return await Task.Run(() => BadRequest());
            }
            // Returns the completion status list for the weekly report's components as JSON.
            List<ComponentComplete> data = _unitofWork.WeeklyReportExtend.GetComponentCompletedStatusByWeeklyReportGUID(WeeklyReportGUID);
            return await Task.Run(() =>
            {
                return Json(data);
            });
        }
        [HttpGet("ExportWeeklyReport/{WeeklyReportGUID}")]
        public async Task<FileResult> ExportWeeklyReport(Guid WeeklyReportGUID)
        {
            // The template path is relative, so it resolves against the process's current working
            // directory.
            var path = new FileInfo(@"ExcelTemplate/WorkPakcageTemplate.xlsx");
            ExcelPackage Ep = new ExcelPackage(path);
            // The export describes a single worksheet named "Raw Data", built from column
            // definitions plus a DataTable source.
            var workSheets = new List<xlsWorksheet>();
            xlsWorksheet work = new xlsWorksheet();

            List<WR_WorkPackageExcelExport> _WR_WorkPackage = _unitofWork.WR_WorkPackageExtend.GetAllByWeeklyReportGUIDForExcelExport(WeeklyReportGUID);
            // Eighteen header labels. Each becomes one column definition below, in this order.
            List<string> AllColomunName = new List<string>() { "شماره بسته کاری", "عنوان بسته کاری", "شروع (برنامه)", "شروع(برنامه) میلادی"
                                                                , "پایان (برنامه)", "پایان (برنامه) میلادی", "پیشرفت (برنامه ـ تجمعی)"
                                                                , "پیشرفت (برنامه-هفتگی)", "شروع (واقعی)", "شروع (واقعی) میلادی", "پایان (واقعی)"
                                                                , "پایان (واقعی) میلادی", "شروع (پیش بینی)", "شروع (پیش بینی) میلادی", "پایان (پیش بینی)"
                                                                , "پایان (پیش بینی) میلادی", "پیشرفت (واقعی)" , "نسخه مربوط به" };
            work.WorkSheetName = "Raw Data";
            var columns = new xlsWorksheetColumn();
            var workSheetCols = new List<xlsWorksheetColumn>();
            // Every column gets the same settings: no header rotation, auto-fit width and red
            // text.
            foreach (var colomunName in AllColomunName)
            {
                columns = new xlsWorksheetColumn();
                columns.Name = colomunName;
                columns.HeaderRotation = false;
                columns.AutoFit = true;
                columns.TextColor = System.Drawing.Color.Red;
                workSheetCols.Add(columns);
            }
            work.WorksheetColumns = workSheetCols;
            // The work-package rows are converted into a DataTable with the ToDataTable extension
            // to serve as the sheet's data source.
            work.DataSource = ((System.Collections.Generic.IList<PMIS.Infrastructure.ViewModels.WeeklyReport.WR_WorkPackageExcelExport>)_WR_WorkPackage).ToDataTable();
            work.AlternateRowColor = true;
            workSheets.Add(work);
            // ExcelExport receives the worksheet list. AppendToExcel is given the template path
            // and returns the finished workbook as bytes.
            ExcelExport eo = new ExcelExport(workSheets, "");
            byte[] excel = eo.AppendToExcel(path);

            // The download is always named Entry.xlsx, with the Office Open XML spreadsheet
            // content type.
            string fileName = "Entry.xlsx";
            string fileType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";

            return await Task.Run(() =>
            {
                return File(excel, fileType, fileName);
            });
        }
    }
}
