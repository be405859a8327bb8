/*
 * Serves weekly-report work-package data over HTTP: it reads rows together with the matching
 * section comment, exports them into an Excel template, and saves edits followed by a schedule
 * recalculation. Every action except GetCurrentWeekPercents first checks a permission through
 * UserExtend.UserPermission, picking the permission ID from the IsWBS flag, and then hands the
 * work to WR_WorkPackageExtend on the shared unit of work. The acting user always comes from the
 * authenticated claims through GetUserGUID, never from the UserGUID route segment. Comments are
 * stored per weekly report, with SectionID 1 for the non-WBS view and 2 for the WBS view.
 */
using PMIS.Infrastructure.ViewModels.WeeklyReport;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PMIS.Domain.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Text.Json;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Authorization;
using AutoMapper;
using PMIS.APIService.HelperClass.xls;
using PMIS.Infrastructure;
using PMIS.APIService.HelperClass;
using System.IO;
using Microsoft.Extensions.Primitives;
using System.Net.Http.Headers;
using Microsoft.Extensions.Configuration.Json;
using PMIS.Domain.Entities.Accounting;
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.ProjectInfo;

using OfficeOpenXml;

namespace PMIS.APIService.Controllers.WR_WorkPackage
{
    /// <summary>
    /// Every action needs an authenticated caller, is routed under api/WR_WorkPackage, and answers
    /// cross-origin requests according to the PMISPolicy CORS policy.
    /// </summary>
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class WR_WorkPackageController : Controller
    {
        /// <summary>
        /// Shared gateway to the repositories and extension services used by all actions; Post also
        /// calls Complete on it before saving.
        /// </summary>
        private readonly IUnitOfWork _unitofWork;

        #region Constractor
        private readonly IMapper _mapper;
        /// <summary>
        /// Dependencies come from dependency injection; only the mapper and the unit of work are
        /// stored.
        /// </summary>
        public WR_WorkPackageController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }
        #endregion Constractor

        #region Methods

        /// <summary>
        /// Returns the work-package rows for one weekly report, the week-closed flag, and the
        /// comment that belongs to the requesting user type. Permission 62 guards the non-WBS view
        /// and 68 guards the WBS view; a failed check returns 400 with the permission error
        /// message.
        /// </summary>
        [HttpGet("GetAllByProjectGUIDWeeklyReportGUID/{ProjectGUID}/{WeeklyReportGUID}/{UserGUID}/{IsWBS}/{ViewForUserTypeID}")]
        public async Task<IActionResult> GetAllByProjectGUIDWeeklyReportGUID(Guid ProjectGUID, Guid WeeklyReportGUID, Guid UserGUID, bool IsWBS, int ViewForUserTypeID)
        {
            if (IsWBS == false)
            {
                var PermisionResult = _unitofWork.UserExtend.UserPermission(62, null);
                if (PermisionResult.HasPermision == false)
                {
                    return await Task.Run(() =>
                    {
                        return BadRequest(PermisionResult.ErrorMessage);
                    });

                }
            }
            else
            {
                var PermisionResult = _unitofWork.UserExtend.UserPermission(68, null);
                if (PermisionResult.HasPermision == false)
                {
                    return await Task.Run(() =>
                    {
                        return BadRequest(PermisionResult.ErrorMessage);
                    });

                }
            }
            // The WeekIsClose value in the result travels back to the client beside the rows.
            WR_WorkPackageGeneral WR_WorkPackages = _unitofWork.WR_WorkPackageExtend.GetAllByProjectGUIDWeeklyReportGUID(ProjectGUID, WeeklyReportGUID, HttpContext.User.GetUserGUID(), IsWBS, ViewForUserTypeID);
            int SectionID = 1;
            if (IsWBS)
            {
                SectionID = 2;
            }
            // Only the first comment with the chosen SectionID is used. If there is none, Comment
            // stays an empty string.
            PMIS.Domain.Entities.WeeklyReport.WR_Comment CommentEntity = _unitofWork.WeeklyReportExtend.GetByGUID(WeeklyReportGUID).WR_Comments.Where(w => w.SectionID == SectionID).FirstOrDefault();
            string Comment = "";

            if (CommentEntity != null)
            {
                // The user-type ID selects which comment field is shown: 4 gives
                // ContractorComment, 3 gives ExecutorComment and 5 gives MCComment. Any other ID
                // leaves Comment empty.
                switch (ViewForUserTypeID)
                {
                    case 4:
                        Comment = CommentEntity.ContractorComment;
                        break;
                    case 3:
                        Comment = CommentEntity.ExecutorComment;
                        break;
                    case 5:
                        Comment = CommentEntity.MCComment;
                        break;
                }

            }
            // The JSON has the shape { resultObj, WeekIsClose, Comment }, and the client reads
            // these names as they are.
            return await Task.Run(() =>
            {
                return Json(new { resultObj = WR_WorkPackages.WR_WorkPackages, WeekIsClose = WR_WorkPackages.WeekIsClose, Comment = Comment });
            });

        }

        /// <summary>
        /// Same permission rule and section lookup as the per-user-type read, but it returns the
        /// all-version data and a comment that merges all three roles.
        /// </summary>
        [HttpGet("GetAllByProjectGUIDWeeklyReportGUIDAllVersion/{ProjectGUID}/{WeeklyReportGUID}/{UserGUID}/{IsWBS}")]
        public async Task<IActionResult> GetAllByProjectGUIDWeeklyReportGUIDAllVersion(Guid ProjectGUID, Guid WeeklyReportGUID, Guid UserGUID, bool IsWBS)
        {
            var PermisionResult = _unitofWork.UserExtend.UserPermission(IsWBS ? 68 : 62, null);
            if (PermisionResult.HasPermision == false)
            {
                return await Task.Run(() =>
                {
                    return BadRequest(PermisionResult.ErrorMessage);
                });

            }
            WR_WorkPackageGeneralAllVersion WR_WorkPackages = _unitofWork.WR_WorkPackageExtend.GetAllByProjectGUIDWeeklyReportGUIDAllVersion(ProjectGUID, WeeklyReportGUID, HttpContext.User.GetUserGUID(), IsWBS);
            int SectionID = 1;
            if (IsWBS)
            {
                SectionID = 2;
            }
            PMIS.Domain.Entities.WeeklyReport.WR_Comment CommentEntity = _unitofWork.WeeklyReportExtend.GetByGUID(WeeklyReportGUID).WR_Comments.Where(w => w.SectionID == SectionID).FirstOrDefault();
            string Comment = "";

            // The result is three labelled lines in a fixed order: contractor, MC, executor. Each
            // line ends with Environment.NewLine, so a null field still leaves its label and line
            // break, and the string always ends with a newline.
            if (CommentEntity != null)
            {
                Comment = "پیمانکار:" + CommentEntity.ContractorComment + Environment.NewLine;
                Comment += "مدیرطرح:" + CommentEntity.MCComment + Environment.NewLine;
                Comment += "مجری:" + CommentEntity.ExecutorComment + Environment.NewLine;
            }
            return await Task.Run(() =>
            {
                return Json(new { resultObj = WR_WorkPackages.WR_WorkPackages, WeekIsClose = WR_WorkPackages.WeekIsClose, Comment = Comment });
            });

        }

        /// <summary>
        /// The route segment is {IsWBS} while the parameter is isWBS; ASP.NET Core route binding
        /// ignores case, so the value still binds. Unlike the other actions, no permission check
        /// runs here.
        /// </summary>
        [HttpGet("GetCurrentWeekPercents/{ProjectGUID}/{WeeklyReportGUID}/{UserGUID}/{IsWBS}/{ViewForUserTypeID}")]
        public async Task<IActionResult> GetCurrentWeekPercents(Guid ProjectGUID, Guid WeeklyReportGUID, Guid UserGUID, bool isWBS, int ViewForUserTypeID)
        {
            CurrentWeekPercent CurrentWeekPercents = _unitofWork.WR_WorkPackageExtend.GetCurrentWeekPercents(ProjectGUID, WeeklyReportGUID, HttpContext.User.GetUserGUID(), isWBS, ViewForUserTypeID);
            return await Task.Run(() =>
            {
                return Json(new { resultObj = CurrentWeekPercents });
            });

        }


        [HttpGet]
        [DisableRequestSizeLimit]
        [Route("DownloadExcelFile/{ProjectGUID}/{WeeklyReportGUID}/{UserGUID}/{IsWBS}/{ViewForUserTypeID}")]
        public async Task<FileResult> DownloadExcelFile(Guid ProjectGUID, Guid WeeklyReportGUID, Guid UserGUID, bool IsWBS, int ViewForUserTypeID)
        {
            if (IsWBS == false)
            {
                var PermisionResult = _unitofWork.UserExtend.UserPermission(62, null);
                if (PermisionResult.HasPermision == false)
                {
                    // A failed permission check returns a null FileResult instead of a 400 with a
                    // message.
                    return null;

                }
            }
            else
            {
                var PermisionResult = _unitofWork.UserExtend.UserPermission(68, null);
                if (PermisionResult.HasPermision == false)
                {
                    return null;

                }
            }

            // The relative path is resolved against the process's current directory, so the
            // template must be deployed there.
            FileInfo existingTemplate = new FileInfo("ExportWRWorckPackageTemplate.xlsx");
            ExcelPackage excelPackage = new ExcelPackage(existingTemplate);

            #region FillergBudgetCodeLevel3

            var titles = new List<string>();
            var frozenRows = new List<string>();
            List<xlsWorksheet> wsList = new List<xlsWorksheet>();

            WR_WorkPackageGeneral WR_WorkPackages = _unitofWork.WR_WorkPackageExtend.GetAllByProjectGUIDWeeklyReportGUID(ProjectGUID, WeeklyReportGUID, HttpContext.User.GetUserGUID(), IsWBS, ViewForUserTypeID);

            // Only these fields are exported. The projection fixes which columns ToDataTable
            // produces, so adding a column means adding it to WR_WorkPackageForExport and to this
            // mapping.
            List<WR_WorkPackageForExport> WR_WorkPackageForGrids = WR_WorkPackages.WR_WorkPackages.Select(s => new WR_WorkPackageForExport()
            {
                ActualPercentComplete = s.ActualPercentComplete,
                Finish = s.Finish,
                PlanFinishData = s.PlanFinishData,
                PlanPercentComplete = s.PlanPercentComplete,
                PlanShamsiFinishData = s.PlanShamsiFinishData,
                PlanShamsiStartData = s.PlanShamsiStartData,
                PlanStartData = s.PlanStartData,
                ShamsiFinish = s.ShamsiFinish,
                ShamsiStart = s.ShamsiStart,
                SPIReasone = s.SPIReasone,
                Start = s.Start,
                WPName = s.WPName,
                WPNO = s.WPNO,
            }).ToList();

            var sheetTitle = "?";
            var sheetDataList = new List<SheetData>();
            #region sheetData1


            // The single sheet is filled from a DataTable built by reflection over the export
            // type.
            sheetDataList.Add(new SheetData()
            {
                Data = PMIS.Infrastructure.MyType.ToDataTable(WR_WorkPackageForGrids),
                SheetName = "WeeklyReport"
            });

            #endregion sheetData1



            ExcelExport ExcelExport = new ExcelExport(wsList, "");
            byte[] data;
            PMIS.Domain.Entities.WeeklyReport.WeeklyReport WeeklyReport;
            try
            {
                // The report is loaded again to build the title: project subject, then the report
                // number in parentheses, then a labelled Shamsi report date. For subject "A" and
                // number 12 the title starts "A (12) " and is followed by the date label.
                WeeklyReport = _unitofWork.WeeklyReportExtend.GetByGUID(WeeklyReportGUID);
                sheetTitle = "";
                sheetTitle += WeeklyReport.Project.ProjectSubject;
                sheetTitle += " (" + WeeklyReport.WeeklyReportNo + ") ";
                sheetTitle += "    تاریخ گزارش: " + WeeklyReport.ReportShamsiDate;

                data = ExcelExport.SaveDataToTemplateExcel(existingTemplate, sheetDataList, sheetTitle, 3, 0);
            }
            catch (Exception ex)
            {
                throw ex;
            }



            #endregion FillergBudgetCodeLevel3
            // The download name is always File.xlsx, whatever the project or report. The content
            // type is the standard MIME type for OpenXML spreadsheets.
            var fileName = "File.xlsx";
            var fileType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";

            return await Task.Run(() =>
            {
                return File(data, fileType, fileName);
            });
        }

        /// <summary>
        /// Save Or Edit Data
        /// </summary>
        /// <param name="WR_WorkPackageGeneral"></param>
        /// <returns></returns>
        [HttpPost]
        public async Task<IActionResult> Post([FromBody] WR_WorkPackageGeneral WR_WorkPackageGeneral)
        {
            // Any UserGUID sent in the body is overwritten with the caller's identity from the
            // claims before anything else runs.
            WR_WorkPackageGeneral.UserGUID = HttpContext.User.GetUserGUID();
            if (WR_WorkPackageGeneral.IsWBS == false)
            {
                // Saving needs permission 61 for non-WBS data and 67 for WBS data. These IDs
                // differ from the 62 and 68 used by the read actions.
                var PermisionResult = _unitofWork.UserExtend.UserPermission(61, null);
                if (PermisionResult.HasPermision == false)
                {
                    return await Task.Run(() =>
                    {
                        return BadRequest(PermisionResult.ErrorMessage);
                    });

                }
            }
            else
            {
                var PermisionResult = _unitofWork.UserExtend.UserPermission(67, null);
                if (PermisionResult.HasPermision == false)
                {
                    return await Task.Run(() =>
                    {
                        return BadRequest(PermisionResult.ErrorMessage);
                    });

                }
            }

            _unitofWork.Complete(true);
            var ErrorMessage = _unitofWork.WR_WorkPackageExtend.SaveData(WR_WorkPackageGeneral);
            //لازم است محاسبات انجام  شود
            var entity = _unitofWork.WeeklyReportExtend.GetByGUID(WR_WorkPackageGeneral.WeeklyReportGUID);
            var ProjectReportEntity = _unitofWork.ProjectReportExtend.GetProjectReportByWeeklyReportGUID(WR_WorkPackageGeneral.WeeklyReportGUID);
            // The user type's Version picks the calculation variant. When no user type matches
            // ViewForUserTypeID, version 1 is used.
            var UsrType = _unitofWork.UserTypes.Get(WR_WorkPackageGeneral.ViewForUserTypeID);
            int version = 0;
            if (UsrType == null)
                version = 1;
            else
                version = (int)UsrType.Version;
            // Recalculation runs only when the save reports Code 0. A negative code skips the
            // calculations yet still falls through to the 200 response.
            if (ErrorMessage.Code == 0)
            {
                string DoCalc = _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel3(ProjectReportEntity.ID, WR_WorkPackageGeneral.IsWBS, version);
                DoCalc += _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel2(ProjectReportEntity.ID, WR_WorkPackageGeneral.IsWBS, version);
                DoCalc += _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel1(ProjectReportEntity.ID, WR_WorkPackageGeneral.IsWBS, version);
                // Three results of "OK" join to "OKOKOK", which is six characters, so any longer
                // string counts as a failure. Removing "OK" leaves only the other text for the 400
                // message, which says the data was saved but the calculations failed.
                if (DoCalc.Length > 6)
                {
                    return await Task.Run(() =>
                    {
                        return BadRequest("داده ذخیره شد ولی محاسبات با شکست مواجه شده " + DoCalc.Replace("OK", ""));
                    });
                }

            }

            // A positive code returns the save's message as a 400. Otherwise the message is
            // wrapped in a 200 body as { Message }.
            if (ErrorMessage.Code > 0)
            {
                return await Task.Run(() =>
                {
                    return BadRequest(ErrorMessage.Message);
                });
            }
            else
            {
                return await Task.Run(() =>
                {
                    return Ok(new { Message = ErrorMessage.Message });
                });
            }

        }


        #endregion Methods


    }
}
