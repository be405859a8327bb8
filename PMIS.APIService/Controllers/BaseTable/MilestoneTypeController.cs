/*
 * Exposes milestone types over api/MilestoneType: paged listing, combo lookup, reading one by
 * GUID, create, update and delete, plus an Excel template download and an upload that turns
 * spreadsheet rows into project milestones. Every action reads and writes through the unit of
 * work's repositories, and staged changes are written only when Complete(true) runs. A Complete
 * result of zero is treated as failure and answered with 400. The template's first sheet is the
 * one the upload later reads, so its column order and the upload's cell indexes must stay in step.
 */
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using PMIS.APIService.HelperClass.xls;
using PMIS.Domain.Entities.BaseTable;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Domain.Repository;
using PMIS.Infrastructure;
using PMIS.Infrastructure.ViewModels.BaseTable;
using PMIS.APIService.HelperClass;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using OfficeOpenXml;
using System.IO;
using Microsoft.AspNetCore.StaticFiles;
using System.Drawing;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Cors;

namespace PMIS.APIService.Controllers.BaseTable
{
    /// <summary>
    /// Every action requires an authenticated caller and runs under the PMISPolicy CORS policy.
    /// </summary>
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class MilestoneTypeController : Controller
    {
        #region  fields
        /// <summary>
        /// Used by Post and Put to convert between the view model and the domain entity.
        /// </summary>
        private readonly AutoMapper.IMapper _mapper;
        /// <summary>
        /// Changes staged on its repositories reach the database only when Complete is called.
        /// </summary>
        private readonly IUnitOfWork _unitofWork;
        #endregion
        #region Constructor
        /// <summary>
        /// The HTTP context accessor is accepted but not stored.
        /// </summary>
        public MilestoneTypeController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)

        {
            _mapper = mapper;
            this._unitofWork = unitOfWork;
        }
        #endregion
        // GET: api/<controller>
        [HttpGet]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {
            // Filtering and paging are composed onto this query before it is enumerated.
            var _AllMilestoneType = _unitofWork.MilestoneTypeExtend.GetAll();
            // A filter of null, empty, or the literal text "null" is ignored, so clients that
            // serialize a missing value as "null" get the unfiltered list.
            if ((HeaderHelper.filter != null) && (HeaderHelper.filter != "null") && (HeaderHelper.filter != ""))
            {
                _AllMilestoneType = _AllMilestoneType.Where(w => w.Name.Contains(HeaderHelper.filter));
            }
            // Counted after filtering but before paging, so the client gets the full match count
            // for its pager; with 45 matches and pageSize 10, total is 45 while 10 rows are
            // returned.
            var TotalCount = _AllMilestoneType.Count();

            // A pageSize of 0 or less returns every filtered row without ordering; otherwise
            // TakeIndex 20 with pageSize 10 returns rows 21 to 30 in Name order.
            if (HeaderHelper.pageSize > 0)
                _AllMilestoneType = _AllMilestoneType
                .OrderBy(o => o.Name)
                .Skip(HeaderHelper.TakeIndex)
                .Take(HeaderHelper.pageSize);
            // Task.Run only wraps building the JSON result; the query is enumerated when the
            // result is serialized.
            var json = await Task.Run(() => { return base.Json(new { data = _AllMilestoneType, total = TotalCount }); });
            return json;
        }

        /// <summary>
        /// Returns GUID and Name pairs for a dropdown, limited to a single subcategory.
        /// </summary>
        [HttpGet("GetForCombo/{MilestoneSubCategoryID}")]
        public async Task<IActionResult> GetForCombo(int MilestoneSubCategoryID)
        {
            var AllMilestoneType = _unitofWork.MilestoneTypes
                .GetAll(0, 0, null)
                .Where(w => w.MilestoneSubCategoryID == MilestoneSubCategoryID)
                .Select(s => new MilestoneTypeForCombo { GUID = s.GUID, Name = s.Name });

            var json = await Task.Run(() => { return base.Json(AllMilestoneType); });
            return json;
        }
        // GET api/<controller>/5
        [HttpGet("{GUID}")]
        public async Task<IActionResult> Get(Guid GUID)
        {
            // The category ID below is read through the related MilestoneSubCategory.
            var o = _unitofWork.MilestoneTypeExtend.GetByGUID(GUID);


            // Built by hand so the parent category ID, taken from the subcategory, is included
            // alongside the entity's own fields.
            var MilestoneType = new Infrastructure.ViewModels.BaseTable.MilestoneType
            {
                GUID = o.GUID,
                Name = o.Name,
                MilestoneCategoryID = o.MilestoneSubCategory.MilestoneCategoryID,
                MilestoneEvidenceNote = o.MilestoneEvidenceNote,
                MilestoneSubCategoryID = o.MilestoneSubCategoryID,
                MilestoneTypeEnglishName = o.MilestoneTypeEnglishName,
                MilestoneTypeDisabled = o.MilestoneTypeDisabled
            };
            var json = await Task.Run(() => { return base.Json(MilestoneType); });
            return json;
        }


        // POST api/<controller>
        [HttpPost]
        public async Task<IActionResult> Post([FromBody] Infrastructure.ViewModels.BaseTable.MilestoneType MilestoneType)
        {
            // Invalid models return 400 before anything is staged.
            if (!ModelState.IsValid)
            {
                var bad = await Task.Run(() => { return BadRequest(); });
                return bad;
            }
            var _MilestoneType = _mapper.Map<PMIS.Domain.Entities.BaseTable.MilestoneType>(MilestoneType);
            // The GUID is always generated on the server, replacing any value sent in the body.
            _MilestoneType.GUID = Guid.NewGuid();
            // Prefixes the Unicode right-to-left embedding character (U+202B) so the name displays
            // right-to-left.
            _MilestoneType.Name = "\u202B" + _MilestoneType.Name;
            _unitofWork.MilestoneTypes.Add(_MilestoneType);
            // A result of zero is taken to mean nothing was saved.
            var dbresult = _unitofWork.Complete(true);
            if (dbresult == 0)
            {
                var bad = await Task.Run(() => { return BadRequest(); });
                return bad;
            }
            // Returns the database ID, which is available once Complete has saved the row.
            var json = await Task.Run(() => { return base.Json(_MilestoneType.ID); });
            return json;
        }
        // PUT api/<controller>/5
        [HttpPut("{GUID}")]
        public async Task<IActionResult> Put(Guid GUID, [FromBody]Infrastructure.ViewModels.BaseTable.MilestoneType MilestoneType)
        {
            if (!ModelState.IsValid) { 
                var bad = await Task.Run(() => { return BadRequest(); }); 
                return bad; 
            }
            // Mapping onto the loaded entity rather than a new one lets Complete save the edit in
            // place.
            var _MilestoneType = _unitofWork.MilestoneTypeExtend.GetByGUID(GUID);
            _mapper.Map<Infrastructure.ViewModels.BaseTable.MilestoneType, PMIS.Domain.Entities.BaseTable.MilestoneType>(MilestoneType, _MilestoneType);
            // Restores the route GUID in case the mapping copied a different one from the body.
            _MilestoneType.GUID = GUID;
            var dbresult = _unitofWork.Complete(true);
            if (dbresult == 0) { 
                var bad = await Task.Run(() => { return BadRequest(); }); 
                return bad; }
            var json = await Task.Run(() => { return base.Json(_MilestoneType.ID); });
            return json;
        }

        // DELETE api/<controller>/5
        [HttpDelete("{GUID}")]
        public async Task<IActionResult> Delete(Guid GUID)
        {
            // An empty GUID is rejected before any lookup.
            if (GUID == Guid.Empty)
            {
                var bad = await Task.Run(() => { return BadRequest(); });
                return bad;
            }
            var _MilestoneType = _unitofWork.MilestoneTypeExtend.GetByGUID(GUID);
            _unitofWork.MilestoneTypes.Remove(_MilestoneType);
            var dbresult = _unitofWork.Complete(true);
            if (dbresult == 0)
            {
                // A failed delete returns 400 with a localized message.
                var bad = await Task.Run(() => { return BadRequest("خطا در حذف اطلاعات"); });
                return bad;
            }

            // Success returns 200 with no body.
            var json = await Task.Run(() => { return base.Ok(); });
            return json;
        }

        /// <summary>
        /// Builds a two-sheet workbook: an empty entry sheet with headers only, followed by a
        /// reference sheet that lists existing milestone types and their IDs.
        /// </summary>
        [HttpPost("DownloadTemplateFile")]
        public async Task<FileResult> DownloadTemplateFile([FromHeader] HeaderHelper HeaderHelper)
        {
            var allProjectCategory = _unitofWork.MilestoneTypeExtend
                .GetAll();
            // Header labels for the entry sheet; UploadFile reads column 1 as a milestone type ID
            // and columns 2 and 3 as titles, so the order here must match.
            var _ColWidthExample = new List<string>
            {
                "شناسه نوع مایلستون",
                " نام مایلستون",
                " نام مایلستون-انگلیسی",
            };
            // Header labels for the reference sheet, one per column of the projected rows.
            var allDivisions = new List<string>
                {
                    " شناسه",
                    " گروه اصلی" ,
                    " گروه فرعی",
                    "نوع مایلستون",
                };
            List<xlsWorksheet> worksheets = new List<xlsWorksheet>();

            xlsWorksheet wsAndamha = new xlsWorksheet();
            wsAndamha.WorkSheetName = "مایلستون ها ";

            var wsc = new xlsWorksheetColumn();

            List<xlsWorksheetColumn> wscs = new List<xlsWorksheetColumn>();
            foreach (var item in _ColWidthExample)
            {
                // A fresh column object per label, so each header keeps its own settings.
                wsc = new xlsWorksheetColumn();
                wsc.Name = item;
                wsc.HeaderRotation = false;
                wsc.AutoFit = true;
                wsc.TextColor = Color.Red;
                wscs.Add(wsc);
            }
            // No DataSource is set, so the entry sheet carries only its header row.
            wsAndamha.WorksheetColumns = wscs;
            worksheets.Add(wsAndamha);

            xlsWorksheet wsAvamelTaghnirDh = new xlsWorksheet();
            wsAvamelTaghnirDh.WorkSheetName = "لیست مایلستون ها ";

            wsc = new xlsWorksheetColumn();

            wscs = new List<xlsWorksheetColumn>();
            foreach (var item in allDivisions)
            {
                wsc = new xlsWorksheetColumn();
                wsc.Name = item;
                wsc.HeaderRotation = false;
                wsc.AutoFit = true;
                wsc.TextColor = Color.Red;
                wscs.Add(wsc);
            }
            // Projects each milestone type to the ID, category, subcategory and name that the
            // reference sheet shows.
            var _allDivisions = allProjectCategory.Select(s => new MilestoneTypeSimple
            {
                ID = s.ID,
                MilestoneCategoryName = s.MilestoneCategoryName,
                MilestoneSubCategoryName = s.MilestoneSubCategoryName,
                Name=s.Name

            });
            wsAvamelTaghnirDh.WorksheetColumns = wscs;
            // Converted to a DataTable because that is the form the export takes as sheet data.
            wsAvamelTaghnirDh.DataSource = _allDivisions.ToDataTable();
            wsAvamelTaghnirDh.AlternateRowColor = true;
            worksheets.Add(wsAvamelTaghnirDh);

            // Sheets are exported in list order, which keeps the entry sheet first where
            // UploadFile expects it.
            ExcelExport export = new ExcelExport(worksheets, "");

            var test = export.ExportToExcel();
            var fileName = "StockEntry.xlsx";
            string contentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";


            // Sent as an .xlsx attachment.
            return File(test, contentType, fileName);
        }

        [HttpPost]
        [DisableRequestSizeLimit]
        [Route("UploadFile/{ProjectGUID}")]
        public async Task<IActionResult> UploadFile(Guid ProjectGUID)
        {
            // An empty project GUID is rejected before the project lookup.
            if (ProjectGUID == Guid.Empty)
            {
                var Bad = await Task.Run(() => { return BadRequest(); });
                return Bad;
            }
            int ProjectID = 0;
            // Every imported row is attached to this project's ID.
            ProjectID = _unitofWork.ProjectExtend.GetByGUID(ProjectGUID).ID;
            List<ProjectMilestone> addresssList = new List<ProjectMilestone>();
            ProjectMilestone Milestone = new ProjectMilestone();




            // Compared against the lowercased extension; files with any other extension are
            // skipped without error.
            var allowedExtensions = new[] {
                ".xlsx",".xls"
            };

            foreach (var file in Request.Form.Files)
            {
                // The extension is taken from the last dot, so "plan.v2.XLSX" gives ".xlsx"; names
                // without a dot are skipped.
                int dotIndex = file.FileName.LastIndexOf('.');
                if (dotIndex < 0)
                    continue;
                string FileExtention = file.FileName.Substring(dotIndex, file.FileName.Length - dotIndex).ToLower();
                if (allowedExtensions.Where(x => x == FileExtention).Count() > 0)
                {
                    if (file.Length > 0)
                    {
                        // Copies the upload into memory so the spreadsheet library can open it
                        // from a seekable stream.
                        using (var memory=new MemoryStream())
                        {
                            file.CopyTo(memory);
                            var FileContent = memory.ToArray();

                            using (MemoryStream stream = new MemoryStream(FileContent))
                            {
                                using (ExcelPackage package = new ExcelPackage(stream))
                                {
                                    // Only the first worksheet is read, matching the entry sheet
                                    // of the downloaded template.
                                    foreach (var worksheet in package.Workbook.Worksheets.Take(1))
                                    {
                                        // Starts one row below the first used row to skip the
                                        // header; if the used range covers rows 1 to 5, rows 2 to
                                        // 5 are read.
                                        for (int Row = worksheet.Dimension.Start.Row + 1; Row <= worksheet.Dimension.End.Row; Row++)
                                        {
                                            Milestone = new ProjectMilestone();
                                            
                                            Milestone.ProjectID = ProjectID;
                                            Milestone.GUID = Guid.NewGuid();

                                            // Rows with an empty first cell are skipped entirely.
                                            if (worksheet.Cells[Row, 1].Value != null)
                                            {
                                                // Convert.ToInt32 throws on non-numeric text, which
                                                // aborts the request before anything is saved, since
                                                // saving happens only after the loop.
                                                var MilestoneTypeID = Convert.ToInt32(worksheet.Cells[Row, 1].Value);

                                                Milestone.MilestoneTypeID = MyType.CInt(worksheet.Cells[Row, 1].Value);

                                                if (worksheet.Cells[Row, 2].Value != null)
                                                {
                                                    string MilestoneTitle = worksheet.Cells[Row, 2].Value.ToString();

                                                    Milestone.MilestoneTitle = MilestoneTitle;
                                                }
                                                else
                                                {

                                                    // Missing title cells are stored as empty strings
                                                    // rather than null.
                                                    Milestone.MilestoneTitle = "";
                                                }

                                                if (worksheet.Cells[Row, 3].Value != null)
                                                {
                                                    string MilestoneTitleP = worksheet.Cells[Row, 3].Value.ToString();

                                                    Milestone.MilestoneTitleP = MilestoneTitleP;
                                                }
                                                else
                                                {

                                                    Milestone.MilestoneTitleP = "";
                                                }
                                                // Only rows that have a type ID reach the list.
                                                addresssList.Add(Milestone);
                                            }

                                        }




                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Rows from all uploaded files are staged together and saved in one Complete call;
            // with no usable files the list is empty.
            _unitofWork.ProjectMilestones.AddRange(addresssList);
            _unitofWork.Complete(true);

            var json = await Task.Run(() => { return Ok(); });
            return json;
        }
    }
}
