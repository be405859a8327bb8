/*
 * Serves the milestone baselines of one project replan over HTTP: it lists them sorted, saves
 * edited lists, and round-trips them through Excel. The download builds a sheet whose first column
 * holds each milestone GUID. The upload reads that same column layout back and writes new finish
 * dates onto the matching stored baselines. Every write goes through the injected unit of work,
 * whose Complete call commits tracked changes. Post reaches Complete only when SaveData does not
 * refuse the list, and UploadFile reaches it only after every row has been read without an
 * exception. The list and the template both draw on the same repository query keyed by the replan
 * GUID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using OfficeOpenXml;
using PMIS.APIService.HelperClass;
using PMIS.APIService.HelperClass.xls;
using PMIS.Domain.Repository;
using PMIS.Infrastructure;
using PMIS.Infrastructure.ViewModels.ProjectInfo;
namespace PMIS.APIService.Controllers.MilestoneBaselineInfo
{
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class MilestoneBaselineController : Controller
    {
        /// <summary>
        /// Unit of work holding the repositories; its Complete(true) result is compared with 0 to
        /// detect a save that wrote nothing.
        /// </summary>
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;
        public MilestoneBaselineController(IMapper mapper, IUnitOfWork unitOfWork , IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }


        [HttpGet("GetAllMilestoneBaselineByProjectReplaneGUIDForPlannig/{ProjectReplanGUID}")]
        public async Task<IActionResult> GetAllMilestoneBaselineByProjectReplaneGUIDForPlannig(Guid ProjectReplanGUID, [FromHeader]HeaderHelper HeaderHelper)
        {
            // An empty replan GUID short-circuits to a 200 with no body rather than an error, so
            // the caller gets neither the data nor the total field.
            if (ProjectReplanGUID == Guid.Empty)
                return await Task.Run(() => Ok());

            var Entity = _unitofWork.MilestoneBaselineExtend.GetAllMilestoneBaselineByProjectReplaneGUIDForPlannig(ProjectReplanGUID);

            // The total is counted before ordering, and since no paging follows, it equals the
            // number of rows returned.
            int TotalCount = Entity.Count();

            // Column names are matched exactly and case-sensitively; any other value, including
            // null, falls through to the ProjectMilestoneName branch at the end.
            if (HeaderHelper.sortColumnName == "MilestoneCategoryName")
            {
                // Only the exact string "asc" sorts ascending; null or any other order value sorts
                // descending, so an omitted header gives a descending list.
                if (HeaderHelper.sortOrder == "asc")
                    Entity = Entity.OrderBy(x => x.MilestoneCategoryName);
                else
                    Entity = Entity.OrderByDescending(x => x.MilestoneCategoryName);
            }
            else if (HeaderHelper.sortColumnName == "MilestoneSubCategoryName")
            {
                if (HeaderHelper.sortOrder == "asc")
                    Entity = Entity.OrderBy(x => x.MilestoneSubCategoryName);
                else
                    Entity = Entity.OrderByDescending(x => x.MilestoneSubCategoryName);
            }
            else if (HeaderHelper.sortColumnName == "MilestoneTypeName")
            {
                if (HeaderHelper.sortOrder == "asc")
                    Entity = Entity.OrderBy(x => x.MilestoneTypeName);
                else
                    Entity = Entity.OrderByDescending(x => x.MilestoneTypeName);
            }
            else
            {
                if (HeaderHelper.sortOrder == "asc")
                    Entity = Entity.OrderBy(x => x.ProjectMilestoneName);
                else
                    Entity = Entity.OrderByDescending(x => x.ProjectMilestoneName);
            }


            var AllMilestoneBaseline = Entity.ToList();



            return await Task.Run(() => Json(new { data = AllMilestoneBaseline, total = TotalCount }));

        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody]List<MilestoneBaseline> MilestoneBaselines)
        {
            if (!ModelState.IsValid)
                return await Task.Run(() => BadRequest());




            // A return of 1 is treated as a refusal: the request ends with the fixed message below
            // and Complete is never called, so this request commits nothing. Any other value is
            // sent back as the JSON body after a successful commit.
            int ToReturn= _unitofWork.MilestoneBaselineExtend.SaveData(MilestoneBaselines);

            if (ToReturn == 1)
            {
                return await Task.Run(() => BadRequest("این برنامه بسته شده است و قابل تغییر نمیباشد"));
                
            }

            if (_unitofWork.Complete(true) == 0)
                return await Task.Run(() => BadRequest());


            return await Task.Run(() => Json(ToReturn));
        }

        #region دانلود فایل اکسل تمپلیت

        /// <summary>
        /// Builds the template that UploadFile expects: column 1 is the milestone GUID, 6 a
        /// Gregorian date and 7 a Shamsi date. Reordering headers or properties here without
        /// changing UploadFile's column indexes would make uploads misread their cells.
        /// </summary>
        [HttpPost("DownloadTemplateFile/{ProjectReplanGUID}")]
        public async Task<FileResult> DownloadTemplateFile(Guid ProjectReplanGUID, [FromHeader] HeaderHelper HeaderHelper)
        {
            var Entity = _unitofWork.MilestoneBaselineExtend.GetAllMilestoneBaselineByProjectReplaneGUIDForPlannig(ProjectReplanGUID);


            // Seven headers, one for each property set on MilestoneBaselineSimple below, in the
            // same order.
            List<string> lstNazeffehstCode = new List<string> { " شناسه", " گروه اصلی", " گروه فرعی", "نوع مایلستون", "عنوان", "تاریخ میلادی (مثال 05/22/2020)", "تاریخ شمسی (مثال 1399/02/29)" };
            List<xlsWorksheet> list = new List<xlsWorksheet>();
            xlsWorksheet worksheet = new xlsWorksheet();
            worksheet.WorkSheetName = "مایلستون ها ";
            xlsWorksheetColumn columnHeader = new xlsWorksheetColumn();
            List<xlsWorksheetColumn> columns = new List<xlsWorksheetColumn>();
            worksheet = new xlsWorksheet();
            worksheet.WorkSheetName = "لیست مایلستون ها ";
            foreach (var item in lstNazeffehstCode)
            {

                columnHeader = new xlsWorksheetColumn();
                columnHeader.Name = item;
                columnHeader.HeaderRotation = false;
                columnHeader.AutoFit = true;
                // The identifier column is hidden but still filled, so the GUID travels back in an
                // uploaded file without users seeing it; the match includes the leading space.
                if (item == " شناسه")
                {
                    columnHeader.isHiden = true;
                }
                columnHeader.TextColor = System.Drawing.Color.Red;
                columns.Add(columnHeader);




            }

            var Value = Entity.Select(s => new MilestoneBaselineSimple()
            {
                GUID=s.GUID,
                MilestoneCategoryName=s.MilestoneCategoryName,
                MilestoneSubCategoryName=s.MilestoneSubCategoryName,
                MilestoneTypeName=s.MilestoneTypeName,
                ProjectMilestoneName=s.ProjectMilestoneName,
            
                BaselineFinish=s.BaselineFinish.ToString(),
                BaselineShamsiFinish=s.BaselineShamsiFinish
           
            });


            worksheet.WorksheetColumns = columns;

            worksheet.DataSource = Value.ToDataTable();

            worksheet.AlternateRowColor = true;

            list.Add(worksheet);
            ExcelExport export = new ExcelExport(list, ""); ;
            byte[] fileData = export.ExportToExcel();
            // The download name is fixed and does not depend on the replan.
            var fileName = "StockEntry.xlsx";
            var mimeType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";


            return File(fileData, mimeType, fileName);
        }

        #endregion

        #region بارگزاری شمسی و میلادی و 

        /// <summary>
        /// Applies finish dates from uploaded Excel files to the replan's existing baselines; rows
        /// are matched by the GUID in column 1, and no baseline is ever created here.
        /// </summary>
        [Route("UploadFile/{ProjectReplanGUID}")]
        [HttpPost, DisableRequestSizeLimit]
        public async Task<IActionResult> UploadFile(Guid ProjectReplanGUID)
        {

            if (ProjectReplanGUID == Guid.Empty)
            {
                return await Task.Run(() => BadRequest());
            }
            var ProjectID = 0;
            var ProjectReplan = _unitofWork.ProjectReplanExtend.GetByGUID(ProjectReplanGUID);

            var Project = ProjectReplan.Project;

            ProjectID = Project.ID;



            // The replan's StartDate and EndDate bound every accepted date, inclusive at both
            // ends.
            var ProjectStartDate = ProjectReplan.StartDate;
            var ProjectEndDate = ProjectReplan.EndDate;

            // GUIDs belonging to this replan, so a row carrying another replan's milestone GUID is
            // rejected even though GetByGUID would find it.
            var ReplanMilestoneBaselineGUIDs = _unitofWork.MilestoneBaselineExtend.GetAllMilestoneBaselineByProjectReplaneGUIDForPlannig(ProjectReplanGUID).Select(s => s.GUID).ToList();

            List<Domain.Entities.ProjectInfo.MilestoneBaseline> AllMilestoneBaseline = new List<Domain.Entities.ProjectInfo.MilestoneBaseline>();


            List<Domain.Entities.ProjectInfo.MilestoneBaseline> ErrorMilestoneBaseline = new List<Domain.Entities.ProjectInfo.MilestoneBaseline>();
            Domain.Entities.ProjectInfo.MilestoneBaseline ErrorTask = new Domain.Entities.ProjectInfo.MilestoneBaseline();


            List<string> FileNames = new List<string>() { ".xlsx", ".xls" };




            var  BaselineShamsiFinish = "";

            int rowTo = 0;
            int rowError = 0;
            foreach (var file in Request.Form.Files)
            {
                // The extension is lowercased before comparison, so ".XLSX" is accepted; files
                // with other extensions and empty files are skipped silently.
                string FileExtention = Path.GetExtension(file.FileName).ToLower();
                if (FileNames.Where(x => x == FileExtention).Count() > 0)
                {
                    if (file.Length > 0)
                    {
                        using (var ms = new MemoryStream())
                        {
                            file.CopyTo(ms);
                            var fileBytes = ms.ToArray();
                            List<string> dt = new List<string>();

                            using (MemoryStream stream = new MemoryStream(fileBytes))
                            {
                                using (ExcelPackage package = new ExcelPackage(stream))
                                {
                                    // Only the first worksheet of each workbook is read.
                                    foreach (ExcelWorksheet worksheet in package.Workbook.Worksheets.Take(1))
                                    {


                                        // Starts one row below the first used row, skipping the
                                        // header row that the template writes.
                                        for (int row = worksheet.Dimension.Start.Row + 1; row <= worksheet.Dimension.End.Row; row++)
                                        {
                                            ErrorTask = new Domain.Entities.ProjectInfo.MilestoneBaseline();

                                       



                                            // Rows with an empty first cell are skipped without
                                            // being counted as errors.
                                            if ((worksheet.Cells[row, 1].Value) != null)
                                            {
                                                var GUID = MyType.CGuid(worksheet.Cells[row, 1].Value);
                                                var EntityMilestoneBaseline = _unitofWork.MilestoneBaselineExtend.GetByGUID(GUID);
                                                if (EntityMilestoneBaseline == null || !ReplanMilestoneBaselineGUIDs.Contains(GUID))
                                                {
                                                    // An unknown or foreign GUID only bumps this
                                                    // counter; the row is otherwise ignored.
                                                    rowError = rowError + 1;

                                                }
                                                else
                                                {
                                                    if ((worksheet.Cells[row, 6].Value) != null && (worksheet.Cells[row, 6].Value).ToString().Trim() != "")
                                                    {
                                                        // Convert.ToDateTime throws on text it cannot parse,
                                                        // which aborts the whole request before Complete, so
                                                        // no row from any file is saved. Example: for a
                                                        // replan running 2020-03-01 to 2020-12-31,
                                                        // "05/22/2020" lies inside and sets both fields;
                                                        // "01/15/2021" lies past the end and is dropped
                                                        // without error.
                                                        var BaselineFinishText = Convert.ToDateTime((worksheet.Cells[row, 6].Value));
                                                        if (ProjectStartDate <= BaselineFinishText && BaselineFinishText <= ProjectEndDate)
                                                        {
                                                            EntityMilestoneBaseline.BaselineFinish = BaselineFinishText;
                                                            // The Shamsi text is derived from the accepted
                                                            // Gregorian date so the two fields stay consistent.
                                                            EntityMilestoneBaseline.BaselineShamsiFinish = MyType.CPersian(BaselineFinishText);
                                                        }

                                                    }
                                                    // The Shamsi text must be exactly ten characters
                                                    // after trimming, the length of "1399/02/29"; a
                                                    // shorter form such as "1399/2/9" is skipped.
                                                    if (worksheet.Cells[row, 7].Value != null && (worksheet.Cells[row, 7].Value).ToString().Trim() != "" && (worksheet.Cells[row, 7].Value).ToString().Trim().Length == 10)
                                                    {
                                                         BaselineShamsiFinish = (worksheet.Cells[row, 7].Value).ToString().Trim();

                                                        // Column 7 is handled after column 6, so when both
                                                        // hold in-range dates the Shamsi value wins and
                                                        // overwrites both fields.
                                                        if (ProjectStartDate <= Convert.ToDateTime(MyType.CGregorian(BaselineShamsiFinish)) && Convert.ToDateTime(MyType.CGregorian(BaselineShamsiFinish)) <= ProjectEndDate)
                                                        {
                                                            EntityMilestoneBaseline.BaselineShamsiFinish = BaselineShamsiFinish;
                                                            EntityMilestoneBaseline.BaselineFinish = Convert.ToDateTime(MyType.CGregorian(BaselineShamsiFinish));
                                                        }
                                                    }



                                                }

                                            }




                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // A single Complete after all files commits every accepted row together, and Ok is
            // returned however many rows were skipped or counted as errors.
            _unitofWork.Complete(true);

            return await Task.Run(() => Ok());

        }


        #endregion
    }



}
