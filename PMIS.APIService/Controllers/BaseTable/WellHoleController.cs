/*
 * Provides REST endpoints under api/WellHole to list, read, create, update, approve, delete and
 * export well hole records, and every action needs an authenticated caller and the PMISPolicy CORS
 * policy. Each action works through the injected unit of work. Reads go through WellHoleExtend,
 * WellExtend or ProjectExtend. Writes change tracked entities and are saved by a single
 * Complete(true) call, and the create, update, progress and delete actions turn a zero result into
 * BadRequest. The progress view and the Excel export both query holes by project and by the GUID
 * from the signed-in user's claims.
 */
using AutoMapper;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Primitives;
using OfficeOpenXml;
using PMIS.APIService.HelperClass;
using PMIS.APIService.HelperClass.xls;
using PMIS.Domain.Repository;
using PMIS.Infrastructure;
using PMIS.Infrastructure.ViewModels.DrillBase;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;
using WellHole = PMIS.Domain.Entities.DrillBase.WellHole;

namespace PMIS.APIService.Controllers.BaseTable
{
    [Microsoft.AspNetCore.Authorization.Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class WellHoleController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;
        /// <summary>
        /// The HttpContextAccessor parameter is accepted but not kept, because actions read the
        /// user from the controller's own HttpContext.
        /// </summary>
        public WellHoleController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }
        /// <summary>
        /// Lists the holes of one well and supports optional paging taken from request headers.
        /// </summary>
        [HttpGet("GetAllWellHoleByWellGUIDForGrid/{WellGUID}")]
        public async Task<IActionResult> GetAllWellHoleBySolutionGUIDForGrid(Guid WellGUID, [FromHeader] HeaderHelper HeaderHelper)
        {
            
            var AllWellHole = _unitofWork.WellHoleExtend.GetByWellGUID(WellGUID);
            // The count is taken before paging, so the client gets the full total. With 45 holes,
            // pageSize 10 and TakeIndex 20, the response carries the holes ranked 21 to 30 by
            // descending ID, with total_count 45.
            var TotalCount = AllWellHole.Count();

            // When pageSize is zero or negative, paging and the descending ID order are skipped
            // and every hole of the well is returned.
            if (HeaderHelper.pageSize > 0)
                AllWellHole = AllWellHole.OrderByDescending(o => o.ID).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);


            // Task.Run wraps the synchronous Json result so that the method has something to
            // await.
            var s = await Task.Run(() => Json(new { data = AllWellHole, total_count = TotalCount }));
            return s;
        }
        [HttpGet("WellHoleProgress/{ProjectGUID}/{UserGUID}")]
        public async Task<IActionResult> WellHoleProgress(Guid ProjectGUID,Guid UserGUID, [FromHeader] HeaderHelper HeaderHelper)
        {

            // The holes are filtered by the project route value and by the GUID that GetUserGUID
            // reads from the signed-in principal.
            var AllWellHole = _unitofWork.WellHoleExtend.GetByProjectGUID(ProjectGUID,HttpContext.User.GetUserGUID());

            var s = await Task.Run(() => Json(new { data = AllWellHole }));
            return s;
        }
        /// <summary>
        /// Builds an .xlsx download of the project's hole progress by filling a workbook template.
        /// </summary>
        [HttpGet, DisableRequestSizeLimit, Route("DownloadExcelFile/{ProjectGUID}/{UserGUID}")]
        public async Task<FileResult> DownloadExcelFile(Guid ProjectGUID,Guid UserGUID)
        {
            byte[] excel;
            // The relative path resolves against the process's current directory, so the template
            // file has to be there at run time.
            FileInfo Template = new FileInfo("ExportWRWellHoleProgressTemplate.xlsx");
            ExcelPackage p = new ExcelPackage(Template);
            List<string> Columns = new List<string>();
            List<string> Columns1 = new List<string>();
            var SelectedWorksheets = new List<xlsWorksheet>();

            var AllWellHole = _unitofWork.WellHoleExtend.GetByProjectGUID(ProjectGUID,HttpContext.User.GetUserGUID());
            // Projects each hole onto WellHoleForExport so that only these thirteen columns reach
            // the sheet. ToList runs the query before the rows are converted into a DataTable.
            var WellHoleForExport = AllWellHole.Select(s => new WellHoleForExport()
            {
                CasingName = s.CasingName,
                EndDate = s.EndDate,
                EndShamsiDate = s.EndShamsiDate,
                EndTime = s.EndTime,
                HoleDepthEnd = s.HoleDepthEnd,
                HoleName = s.HoleName,
                HoleTypeName = s.HoleTypeName,
                NonProductiveTime = s.NonProductiveTime,
                RealExactDepth = s.RealExactDepth,
                StartDate = s.StartDate,
                StartShamsiDate = s.StartShamsiDate,
                StartTime = s.StartTime,
                WellName = s.WellName,
            }).ToList();

            var sdc = new List<SheetData>();


            // All rows go into one DataTable, which is written under the sheet name WeeklyReport.
            sdc.Add(new SheetData { Data = MyType.ToDataTable(WellHoleForExport), SheetName = "WeeklyReport" });
            ExcelExport ef = new ExcelExport(SelectedWorksheets, "");

            try
            {
                // The project's ProjectSubject becomes the string that is passed to
                // SaveDataToTemplateExcel, together with the fixed arguments 2 and 0.
                var s = _unitofWork.ProjectExtend.GetByGUID(ProjectGUID);
                string wsc = "";
                wsc += s.ProjectSubject;
                excel = ef.SaveDataToTemplateExcel(Template, sdc, wsc, 2, 0);
            }
            catch (Exception e)
            {
                throw e;
            }


            // The download is always named File.xlsx and carries the OpenXML spreadsheet MIME
            // type.
            string fileName = "File.xlsx";
            string fileType = @"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
            var s1 = await Task.Run(() => this.File(excel, fileType, fileName));
            return s1;
        }

        /// <summary>
        /// Marks a hole as approved and stamps it with the current local time, plus the Shamsi form
        /// that CPersian produces from that time's string. Once isApprove is true, Delete refuses
        /// to remove the hole.
        /// </summary>
        [HttpGet("Approve/{WllHoleGUID}")]
        public async Task<IActionResult> Approve(Guid WllHoleGUID,[FromHeader] HeaderHelper HeaderHelper)
        {
            var WellHole = _unitofWork.WellHoleExtend.GetByGUID(WllHoleGUID);
            WellHole.isApprove = true;
            WellHole.ApproveDate = DateTime.Now;
            WellHole.ApproveShamsiDate = MyType.CPersian(DateTime.Now.ToString());
            _unitofWork.Complete(true);
            var s = await Task.Run(() => this.Ok());
            return s;
        }
        [HttpGet("{GUID}")]
        public async Task<IActionResult> Get(Guid GUID)
        {
            var WellHole = _unitofWork.WellHoleExtend.GetByGUID(GUID);
            // Only GUID, HoleDepthEnd and HoleID are copied into the returned view model.
            var ddlWellHole = new PMIS.Infrastructure.ViewModels.DrillBase.WellHole()
            {
                GUID = WellHole.GUID,
                HoleDepthEnd=WellHole.HoleDepthEnd,
                HoleID=WellHole.HoleID
            };
            var s = await Task.Run(() => Json(ddlWellHole));
            return s;
        }



        
        /// <summary>
        /// Creates a hole and returns its ID as read after saving.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> Post([FromBody] PMIS.Infrastructure.ViewModels.DrillBase.WellHole WellHole)
        {
            if (!ModelState.IsValid)
            {
                var s = await Task.Run(() => this.BadRequest());
                return s;
            }
            var Well = _unitofWork.WellExtend.GetByGUID(WellHole.WellGUID);

            // AutoMapper builds a new entity from the body. The GUID is then generated on the
            // server, and WellID is resolved from the body's WellGUID through the well lookup.
            var _WellHole = _mapper.Map<PMIS.Domain.Entities.DrillBase.WellHole>(WellHole);
            _WellHole.GUID = Guid.NewGuid();
            _WellHole.WellID = Well.ID;
            _unitofWork.WellHoles.Add(_WellHole);
            // A zero result from Complete is reported as BadRequest instead of returning an ID.
            if (_unitofWork.Complete(true) == 0)
            {
                var x = await Task.Run(() => this.BadRequest());
                return x;
            }

            var s1 = await Task.Run(() => Json(_WellHole.ID));
            return s1;
        }
        /// <summary>
        /// Updates only the progress fields of an existing hole.
        /// </summary>
        [HttpPost("SaveProgress")]
        public async Task<IActionResult> SaveProgress([FromBody] PMIS.Infrastructure.ViewModels.DrillBase.WellHole WellHole)
        {
            if (!ModelState.IsValid)
            {
                var s = await Task.Run(() => this.BadRequest());
                return s;
            }
            var _WellHole = _unitofWork.WellHoleExtend.GetByGUID((Guid)WellHole.GUID);
            // The fields are written only when a StartDate is supplied, so a body without one
            // changes nothing before Complete. A body that has a StartDate but a null EndDate
            // keeps the stored end values, while NonProductiveTime and RealExactDepth are
            // overwritten with whatever the body holds.
            if (WellHole.StartDate != null)
            {
                _WellHole.StartDate = WellHole.StartDate;
                // Each Shamsi date field is set from CPersian applied to the string form of the
                // matching date.
                _WellHole.StartShamsiDate = MyType.CPersian(WellHole.StartDate.ToString());
                _WellHole.StartTime = WellHole.StartTime;
                if (WellHole.EndDate != null)
                {
                    _WellHole.EndDate = WellHole.EndDate;
                    _WellHole.EndShamsiDate = MyType.CPersian(WellHole.EndDate.ToString());
                    _WellHole.EndTime = WellHole.EndTime;
                }

                _WellHole.NonProductiveTime = WellHole.NonProductiveTime;
             
                _WellHole.RealExactDepth = WellHole.RealExactDepth;
            }
            
            if (_unitofWork.Complete(true) == 0)
            {
                var x = await Task.Run(() => this.BadRequest());
                return x;
            }
            var s1 = await Task.Run(() => this.Ok());
            return s1;
        }

        /// <summary>
        /// Updates an existing hole by mapping the body onto the entity that the GUID route value
        /// identifies.
        /// </summary>
        [HttpPut("{GUID}")]
        public async Task<IActionResult> Post(Guid GUID, [FromBody] PMIS.Infrastructure.ViewModels.DrillBase.WellHole WellHole)
        {
            if (!ModelState.IsValid)
            {
                var s = await Task.Run(() => this.BadRequest());
                return s;
            }
            var Well = _unitofWork.WellExtend.GetByGUID(WellHole.WellGUID);

            var _WellHole = _unitofWork.WellHoleExtend.GetByGUID(GUID);
            // The GUID is saved before mapping and restored afterwards, so the body cannot change
            // the hole's identity. WellID is still reset from the body's WellGUID, which lets an
            // update move a hole to another well.
            var gud = _WellHole.GUID;
            _mapper.Map(WellHole, _WellHole);
            _WellHole.GUID = gud;
            _WellHole.WellID = Well.ID;

            if (_unitofWork.Complete(true) == 0)
            {
                var x = await Task.Run(() => this.BadRequest());
                return x;
            }

            var s1 = await Task.Run(() => Json(_WellHole.ID));
            return s1;
        }

        [HttpDelete("{GUID}")]
        public async Task<IActionResult> Delete(Guid GUID)
        {
            var WellHole = _unitofWork.WellHoleExtend.GetByGUID(GUID);
            // isApprove is nullable. Both null and false allow deletion, and only true returns
            // BadRequest with a message.
            if(WellHole.isApprove!=null)
            {
                if(WellHole.isApprove.Value)
                {
                    var s = await Task.Run(() => this.BadRequest("اطلاعات این حفره تایید شده است و شما قادر به حذف آن نمی باشید"));
                    return s;
                }
           
            }
            // The removal is tracked first and takes effect only when Complete saves it, so a zero
            // save count is reported as BadRequest.
            _unitofWork.WellHoles.Remove(WellHole);
            if (_unitofWork.Complete(true) == 0)
            {
                var x = await Task.Run(() => this.BadRequest());
                return x;
            }
            var s1 = await Task.Run(() => this.Ok());
            return s1;
        }

    }
}
