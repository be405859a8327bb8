/*
 * Serves the invoice endpoints of the accounting API: a paged, filtered grid listing, an Excel
 * export of that listing, a check of whether the caller is the account secretary, and the creation
 * and deletion of invoices. Each action takes the caller's GUID from the authenticated principal.
 * All reads and writes go through the injected unit of work, whose Complete call commits the
 * queued changes. The secretary check and the delete rules both read the portal config entry
 * AccountSecretaryUserID and parse its value as a user ID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using System.IdentityModel.Tokens.Jwt;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Tokens;
using AutoMapper;
using OfficeOpenXml;
using PMIS.Infrastructure.ViewModels;
using PMIS.Domain.Repository;
using PMIS.Infrastructure.ViewModels.Accounting;
using PMIS.Infrastructure;
using PMIS.APIService.HelperClass.xls;
using PMIS.Infrastructure.ViewModels.ProjectInfo;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.AspNetCore.Hosting;
using PMIS.Domain.Entities.Accounting;
using PMIS.Domain.Entities.BaseTable;
using Newtonsoft.Json;
using PMIS.Domain.Entities.Athuntication;
using System.Data;
using PMIS.APIService.HelperClass;

namespace PMIS.APIService.Controllers.Accounting
{
    /// <summary>
    /// Callers must be authenticated, because every action reads the user GUID from the request
    /// principal's claims.
    /// </summary>
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class InvoiceController : Controller
    {
        /// <summary>
        /// Source of every repository used here; changes queued on it are written by
        /// Complete(true), and a zero result from that call is treated as failure.
        /// </summary>
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;
        private readonly IHttpContextAccessor _httpContextAccessor;
        public InvoiceController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
            _httpContextAccessor = httpContextAccessor;
        }

        [HttpPost("GetAll")]
        public async Task<IActionResult> GetAll([FromBody]FilterInvoice FilterInvoice,[FromHeader]HeaderHelper HeaderHelper)
        {
            // Replaces any UserGUID sent in the body with the one from the token, so the filter is
            // tied to the signed-in user.
            FilterInvoice.UserGUID = HttpContext.User.GetUserGUID();
            // Paging and sorting come from request headers; the last argument means ascending, so
            // any sortOrder other than exactly "desc", including a missing one, sorts ascending.
            ToReturnInvoiceForGrid _AllInvoice = _unitofWork.InvoiceExtend
                                                            .GetAll(FilterInvoice,
                                                            HeaderHelper.TakeIndex,
                                                            HeaderHelper.pageSize,
                                                            HeaderHelper.sortColumnName,
                                                            HeaderHelper.sortOrder != "desc");
            return await Task.Run(() => Json(_AllInvoice));
        }

        [DisableRequestSizeLimit]
        [HttpPost("DownloadExcelFile")]
        public async Task<IActionResult> DownloadExcelFile([FromBody]FilterInvoice FilterInvoice)
        {
            FilterInvoice.UserGUID = HttpContext.User.GetUserGUID();
            Byte[] excel;
            // The relative path resolves against the process's current directory, so the template
            // file must be there at run time.
            FileInfo TemplateExcelFile = new FileInfo("ExportInvoiceTemplate.xlsx");
            ExcelPackage Package = new ExcelPackage(TemplateExcelFile);
            ExcelExport ExcelObj;
            List<string> HideSheets = new List<string>();
            List<string> ColWidth = new List<string>();
            List<xlsWorksheet> ListSh = new List<xlsWorksheet>();
            // Reuses the grid query with start index 0, page size 100000 and ascending sort on
            // ProjectName, so the export holds up to that many rows in that order.
            ToReturnInvoiceForGrid AllProgressProjectPhyscal = _unitofWork.InvoiceExtend.GetAll(FilterInvoice, 0, 100000, "ProjectName",true);
            // Flattens each grid row into the export shape: eight stages of amount, delay days and
            // Shamsi letter date, plus the request and payment totals. The table built from this
            // list gets one column per property.
            List<InvoiceForExport> ListExp = AllProgressProjectPhyscal.Payload.Select(s => new InvoiceForExport()
            {
                CreateUserName = s.CreateUserName,
                InvoiceTypeName = s.InvoiceTypeName,
                LetterShamsiDate = s.LetterShamsiDate,
                level1Amount = s.level1Amount,
                level1DelayDay = s.level1DelayDay,
                level1LetterShamsiDate = s.level1LetterShamsiDate,
                level2Amount = s.level2Amount,
                level2DelayDay = s.level2DelayDay,
                level2LetterShamsiDate = s.level2LetterShamsiDate,
                level3Amount = s.level3Amount,
                level3DelayDay = s.level3DelayDay,
                level3LetterShamsiDate = s.level3LetterShamsiDate,
                level4Amount = s.level4Amount,
                level4DelayDay = s.level4DelayDay,
                level4LetterShamsiDate = s.level4LetterShamsiDate,
                level5Amount = s.level5Amount,
                level5DelayDay = s.level5DelayDay,
                level5LetterShamsiDate = s.level5LetterShamsiDate,
                level6Amount = s.level6Amount,
                level6DelayDay = s.level6DelayDay,
                level6LetterShamsiDate = s.level6LetterShamsiDate,
                level7Amount = s.level7Amount,
                level7DelayDay = s.level7DelayDay,
                level7LetterShamsiDate = s.level7LetterShamsiDate,
                level8Amount = s.level8Amount,
                level8DelayDay = s.level8DelayDay,
                level8LetterShamsiDate = s.level8LetterShamsiDate,
                PayAmount = s.PayAmount,
                ProjectName = s.ProjectName,
                RequestAmount = s.RequestAmount,
                RequestTitle = s.RequestTitle,
                TotalProcessDay = s.TotalProcessDay
            }).ToList();
            List<SheetData> ListData = new List<SheetData>();
            // The workbook receives a single data set; ToDataTable turns the flat list into the
            // table that SaveDataToTemplateExcel writes.
            ListData.Add(new SheetData()
            {
                Data = ListExp.ToDataTable(),
                SheetName = "WeeklyReport"
            });
            // Built with an empty worksheet list; the template and the data are passed in the save
            // call below.
            ExcelObj = new ExcelExport(ListSh, "");
            string FileNameInServer;
            try
            {
                FileNameInServer = "خلاصه صورت حساب ها";
                // Writes the table into the template and returns the finished workbook as bytes;
                // the final argument is passed to the helper as it stands.
                excel = ExcelObj.SaveDataToTemplateExcel(TemplateExcelFile, ListData, FileNameInServer,3);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // The download is always named File.xlsx, whatever server-side name was passed above,
            // and it is served with the standard xlsx MIME type.
            string fileName = "File.xlsx";
            string fileType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
            return await Task.Run(() => File(excel, fileType, fileName));
        }
        [HttpGet("CheckUserForEdit/{UserGUID}")]
        public async Task<IActionResult> CheckUserForEdit(Guid UserGUID)
        {
            User user = _unitofWork.UserExtend.GetByGUID(HttpContext.User.GetUserGUID());
            // Looks up the secretary's user ID by its config key; if several rows share the key,
            // only the first one counts.
            PortalConfig CheckSec = _unitofWork.PortalConfigs
                .GetAll(0, 0, null)
                .Where(w => w.KeyParam == "AccountSecretaryUserID")
                .FirstOrDefault();
            // Returns Ok only when the caller exists and their ID equals the configured value.
            // With no config row or a null KeyValue the right side is null, the lifted comparison
            // is false, and the result is BadRequest. Example: KeyValue "42" and caller ID 42
            // gives Ok.
            if (user != null && user?.ID == (CheckSec?.KeyValue == null ? (int?)null : MyType.CInt(CheckSec.KeyValue))) 
            {
                return await Task.Run(() => Ok());
            }
            else
            {
                return await Task.Run(() => BadRequest());
            }
        }
        [HttpPost]
        public async Task<IActionResult> Post([FromBody] PMIS.Infrastructure.ViewModels.Accounting.Invoice Invoice)
        {
            // An invalid body is rejected before any lookup is made.
            if (!ModelState.IsValid)
            {
                return await Task.Run(() => BadRequest());
            }
            PMIS.Domain.Entities.ProjectInfo.Project _Project = _unitofWork.ProjectExtend
                                          .GetByGUID(Invoice.ProjectGUID);
            User CreateUser = _unitofWork.UserExtend.GetByGUID(HttpContext.User.GetUserGUID());
            PMIS.Domain.Entities.Accounting.Invoice _Invoice = new PMIS.Domain.Entities.Accounting.Invoice();
            // The project comes from the GUID in the body; an unknown GUID ends the request with a
            // 400 and a message, and nothing is saved.
            if (_Project == null)
            {
                return await Task.Run(() => BadRequest("پروژه جهت ثبت صورت حساب مشخص نشده است"));
            }
            // A new invoice starts open, with nothing paid and zero processing days; its creator
            // is the signed-in user, not a value taken from the body.
            _Invoice.GUID = Guid.NewGuid();
            _Invoice.Project = _Project;
            _Invoice.PayAmount = 0;
            _Invoice.TotalProcessDay = 0;
            _Invoice.CreateUserID = CreateUser.ID;
            _Invoice.isClosed = false;
            _Invoice.InvoiceTypeID = Invoice.InvoiceTypeID;
            _Invoice.RequestTitle = Invoice.RequestTitle;
            // One detail row is built for each invoice title, in RowOrder order. With no titles
            // configured, the invoice is saved without details.
            List<PMIS.Domain.Entities.Accounting.InvoiceTitle> ListInvD = _unitofWork.InvoiceTitles.GetAll(0, 0, null).OrderBy(o => o.RowOrder).ToList();
            List<PMIS.Domain.Entities.Accounting.InvoiceDetail> ListInv = new List<PMIS.Domain.Entities.Accounting.InvoiceDetail>();
            PMIS.Domain.Entities.Accounting.InvoiceDetail _InvoiceDetail = new PMIS.Domain.Entities.Accounting.InvoiceDetail();
            // The currency record with ID 1 supplies the ToRial value stored as ConvertAmount on
            // each detail, matching the CurrencyID set below.
            PMIS.Domain.Entities.BaseTable.Currency Tomanid = _unitofWork.Currencies.Get(1);
            foreach (var item in ListInvD)
            {
                // A fresh object on each pass gives every title its own row instead of adding one
                // instance several times.
                _InvoiceDetail = new PMIS.Domain.Entities.Accounting.InvoiceDetail();
                _InvoiceDetail.GUID = Guid.NewGuid();
                _InvoiceDetail.Invoice = _Invoice;
                _InvoiceDetail.InvoiceTitleID = item.ID;
                _InvoiceDetail.CreateUser = CreateUser;
                _InvoiceDetail.CreateDate = DateTime.Now;
                // Letter data and Amount are left null when the invoice is created.
                _InvoiceDetail.LetterNO = null;
                _InvoiceDetail.LetterDate = null;
                _InvoiceDetail.LetterShamsiDate = null;
                _InvoiceDetail.Amount = null;
                _InvoiceDetail.ConvertAmount = Tomanid.ToRial;
                _InvoiceDetail.CurrencyID = 1;
                _InvoiceDetail.Description = "";
                _InvoiceDetail.DelayDescription = null;
                _InvoiceDetail.AttachFileName = "";
                _Invoice.InvoiceDetails.Add(_InvoiceDetail);
            }
            // Only the invoice is added to its repository; the details go with it through its
            // InvoiceDetails collection.
            _unitofWork.Invoices.Add(_Invoice);
            if (_unitofWork.Complete(true) == 0)
            {
                return await Task.Run(() => BadRequest());
            }
            // The new invoice's GUID is sent back so the client can address it in later calls.
            return await Task.Run(() => Json(_Invoice.GUID));
        }
        [HttpDelete("{GUID}/{UserGUID}")]
        public async Task<IActionResult> Delete(Guid GUID, Guid UserGUID)
        {
            // An empty GUID is rejected before any lookup.
            if (GUID == Guid.Empty)
            {
                return await Task.Run(() => BadRequest());
            }
            var invoice = _unitofWork.InvoiceExtend.GetByGUID(GUID);
            var GetUserByGuid = _unitofWork.UserExtend.GetByGUID(HttpContext.User.GetUserGUID());
            // Loads the invoice's creator by its stored CreateUserID so it can be compared with
            // the caller.
            var GetUserByID = _unitofWork.Users.Get(invoice.CreateUserID);
            PortalConfig CheckSec = _unitofWork.PortalConfigs
                .GetAll(0, 0, null)
                .Where(w => w.KeyParam == "AccountSecretaryUserID")
                .FirstOrDefault();
            // The secretary may always delete. The creator may delete only while the invoice has
            // at most one detail, and anyone else is refused. Example: a non-secretary creator
            // with 3 details gets the first message. A caller who is neither creator nor secretary
            // gets the first message when there are two or more details, and the second message
            // otherwise.
            if (GetUserByGuid != null && GetUserByID != null && GetUserByGuid.ID == GetUserByID.ID)
            {
                if (invoice.InvoiceDetails.Count() > 1 && GetUserByGuid.ID != (CheckSec?.KeyValue == null ? (int?)null : MyType.CInt(CheckSec.KeyValue)))
                    return await Task.Run(() => BadRequest("متاسفانه این ردیف حاوی اطلاعات مراحل دو به بعد میباشد و تنها توسط دبیرکل مالی قابل حذف میباشد."));
            }
            else if(GetUserByGuid.ID != (CheckSec?.KeyValue == null ? (int?)null : MyType.CInt(CheckSec.KeyValue)))
            {
                if (invoice.InvoiceDetails.Count() > 1)
                    return await Task.Run(() => BadRequest("متاسفانه این ردیف حاوی اطلاعات مراحل دو به بعد میباشد و تنها توسط دبیرکل مالی قابل حذف میباشد."));
                else
                    return await Task.Run(() => BadRequest("این رکورد را تنها نقش کاربری ایجاد کننده یا دبیر کل مالی میتواند حذف کند"));
            }
            // Reached by the secretary in every case, or by the creator when the detail count is
            // at most one.
            _unitofWork.Invoices.Remove(invoice);
            // A save that writes nothing is reported as a 400.
            if (_unitofWork.Complete(true) == 0)
            {
                return await Task.Run(() => BadRequest());
            }
            return await Task.Run(() => Ok());
        }
    }

}
