using AutoMapper;
using PMIS.Domain.Repository;
using Microsoft.AspNetCore.Http;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.IO;
using System.Collections.Generic;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using PMIS.Infrastructure.ViewModels.Drill;
using OfficeOpenXml;

namespace PMIS.APIService.Controllers.Drill
{
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class WellDrillPlanController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;
        public WellDrillPlanController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        [HttpGet("GetAllWellDrillPlanByWellGUID/{WellGUID}/{ProjectReplaneGUID}")]
        public async Task<IActionResult> GetAllWellDrillPlanByWorkPackageBaselineID(Guid WellGUID, Guid ProjectReplaneGUID)
        {
            var _AllWellDrillPlan = _unitofWork.WellDrillPlanExtend.GetAllWellDrillPlanByWellGUID(WellGUID, ProjectReplaneGUID);
            var AllWellDrillPlan = _AllWellDrillPlan.ToList();
            var s = await Task.Run(() => Json(new { data = AllWellDrillPlan }));
            return s;
        }

        [HttpGet("ApplyProgress/{WellGUID}/{ProjectReplaneGUID}")]
        public async Task<IActionResult> ApplyProgress(Guid WellGUID, Guid ProjectReplaneGUID)
        {
            bool ToReturn = _unitofWork.WellDrillPlanExtend.ApplyProgress(WellGUID, ProjectReplaneGUID);
            // A false result saves nothing, and the caller is told to check the drilling date
            // range.
            if(ToReturn == false)
            {
                var s0 = await Task.Run(() => BadRequest("بازه تاریخی حفاری را بررسی کنید"));
                return s0;
            }
            _unitofWork.Complete(true);
            var s = await Task.Run(() => Ok());
            return s;
        }
        [HttpPost]
        public async Task<IActionResult> Post([FromBody] WellDrillPlanGeneral WellDrillPlanGeneral)
        {
            int ToReturn = _unitofWork.WellDrillPlanExtend.SaveData(WellDrillPlanGeneral);
            // A result of 1 marks a closed plan, and nothing is saved. Any other value is returned
            // to the client after the save.
            if(ToReturn == 1)
            {
                var s0 = await Task.Run(() => BadRequest("این برنامه بسته شده است و قابل تغییر نمیباشد"));
                return s0;
            }

            if (_unitofWork.Complete(true) == 0)
            {
                var s1 = await Task.Run(() => BadRequest());
                return s1;
            }

            var s = await Task.Run(() => Json(ToReturn));
            return s;
        }
        /// <summary>
        /// Parses uploaded spreadsheets into drill plan rows and returns them without saving
        /// anything. Rows from every file and every sheet go into one list.
        /// </summary>
        [HttpPost]
        [Route("UploadFile")]
        [DisableRequestSizeLimit]
        public async Task<IActionResult> UploadFile()
        {
            List<WellDrillPlan> ToReturn = new List<WellDrillPlan>();
            WellDrillPlan WellDrillPlan = new WellDrillPlan();
            List<string> ExtentionList = new List<string>() { ".xlsx", ".xls" };
            int ReportNumber = 0;
            decimal DrilledDepth = 0m;
            byte[] FileBytes;
            foreach (var file in Request.Form.Files)
            {
                // Files without an extension are skipped.
                if (file.FileName.LastIndexOf('.') < 0)
                    continue;
                // The extension runs from the last dot and is lowercased, so "Plan.XLSX" gives
                // ".xlsx".
                var FileExtention = file.FileName.Substring(file.FileName.LastIndexOf('.'), (file.FileName.Length - file.FileName.LastIndexOf('.'))).ToLower();
                if (ExtentionList.Where(x => x == FileExtention).Count() > 0)
                {
                    if (file.Length > 0)
                    {
                        using (var ms = new MemoryStream())
                        {
                            file.CopyTo(ms);
                            FileBytes = ms.ToArray();

                            using (var read = new MemoryStream(FileBytes))
                            {
                                using (var excelPackage = new ExcelPackage(read))
                                {
                                    foreach (var Worksheet in excelPackage.Workbook.Worksheets)
                                    {
                                        // A sheet with no used cells has a null Dimension and is
                                        // skipped.
                                        if (Worksheet.Dimension == null)
                                            continue;
                                        // The first used row is treated as a header. For a used
                                        // range A1:B10, rows 2 to 10 are read.
                                        for (int Row = Worksheet.Dimension.Start.Row + 1; Row <= Worksheet.Dimension.End.Row; Row++)
                                        {
                                            // A fresh object per row keeps list entries from
                                            // sharing one instance.
                                            WellDrillPlan = new WellDrillPlan();
                                            // Column 1 holds the report number and column 2 the
                                            // drilled depth. Rows with an empty column 1 are
                                            // dropped. Non-numeric text in column 1 throws and
                                            // fails the whole upload.
                                            if (Worksheet.Cells[Row, 1].Value != null)
                                            {
                                                ReportNumber = Convert.ToInt32(Worksheet.Cells[Row, 1].Value);
                                                WellDrillPlan.ReportNO = PMIS.Infrastructure.MyType.CInt(Worksheet.Cells[Row, 1].Value);

                                                if (Worksheet.Cells[Row, 2].Value != null)
                                                {
                                                    // Depth is kept to three decimals using Math.Round's
                                                    // default round-to-even rule: 12.34567 becomes
                                                    // 12.346, and 1.0005 becomes 1.000.
                                                    DrilledDepth = Math.Round(Convert.ToDecimal(Worksheet.Cells[Row, 2].Value), 3);
                                                    WellDrillPlan.DrilledDepth = DrilledDepth;
                                                }
                                                else
                                                {
                                                    // An empty depth cell is read as zero.
                                                    WellDrillPlan.DrilledDepth = 0;
                                                }

                                                ToReturn.Add(WellDrillPlan);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            var s1 = await Task.Run(() => Json(ToReturn));
            return s1;
        }
    }
}
