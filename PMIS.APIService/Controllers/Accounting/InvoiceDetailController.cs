/*
 * Exposes HTTP endpoints for the steps of an invoice. Each step is an invoice detail whose
 * InvoiceTitleID names its stage, and stages are ordered by InvoiceTitle.RowOrder. Reads go
 * straight through the unit of work's repositories. Writes load or build entities, set their
 * fields, then call Complete(true); a result of zero is answered with BadRequest. Post,
 * SaveAllStep and Put all compute ProcessDay and DelayDay the same way, from the letter date of
 * the previous step and the stage's WaitDay. The user whose ID is stored under the PortalConfigs
 * key "AccountSecretaryUserID" may do things other users may not.
 */
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Domain.Repository;
using PMIS.Infrastructure;
using PMIS.Infrastructure.ViewModels.Accounting;
using System;
using System.Linq;
using System.Threading.Tasks;
using PMIS.APIService.HelperClass;

namespace PMIS.APIService.Controllers.Accounting
{
    /// <summary>
    /// Every action requires an authenticated user, and the write actions read that user's GUID
    /// from HttpContext.User.
    /// </summary>
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class InvoiceDetailController : Controller
    {
        /// <summary>
        /// All repositories used below share this unit of work, so one Complete(true) call saves
        /// every change an action makes.
        /// </summary>
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;
        private readonly IHttpContextAccessor _httpContextAccessor;
        public InvoiceDetailController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
            _httpContextAccessor = httpContextAccessor;

        }

        /// <summary>
        /// Lists the detail rows of one invoice, as chosen by its GUID.
        /// </summary>
        [HttpGet("GetByInvoiceGUID/{InvoiceGUID}")]
        public async Task<IActionResult> GetByInvoiceGUID(Guid InvoiceGUID)
        {
            var _AllInvoiceDetail= _unitofWork.InvoiceDetailExtend.GetAllByInvoiceGUID(InvoiceGUID);
            // The repository call runs synchronously; Task.Run only wraps building the JSON so the
            // action can be awaited, the pattern every action here follows.
            return await Task.Run(() => Json(new { result = _AllInvoiceDetail }));

        }
        [HttpGet("InvoiceTypeCombo")]
        public async Task<IActionResult> InvoiceTypeCombo()
        {
            var _AllInvoiceTypeComboResult = _unitofWork.InvoiceTypes.GetAll();
            // Projects each invoice type to a combo item that carries only ID and Name.
            var returnValue = _AllInvoiceTypeComboResult.Select(x => new InvoiceTypeCombo { ID = x.ID, Name = x.Name });

            return await Task.Run(() => Json(new { result = returnValue }));

        }

        [HttpGet("{GUID}")]
        public async Task<IActionResult> Get(Guid GUID)
        {
            var InvoiceDetailResult = _unitofWork.InvoiceDetailExtend.GetByGUID(GUID);
            // The current stage's data supplies CurrentStepBoundryTime further down; a null result
            // is allowed and handled there.
            var CurrentStepDetail = _unitofWork.InvoiceDetailExtend.GetCurrentInvoiceTitle(InvoiceDetailResult.ID, InvoiceDetailResult.InvoiceTitleID);

            // MinLetterDate is looked up per invoice and stage, and it is sent to the caller as
            // given.
            var MinLetterDate = _unitofWork.InvoiceDetailExtend.GetMinLetterDate(InvoiceDetailResult.InvoiceID, InvoiceDetailResult.InvoiceTitleID);
            // With no minimum, the date falls back to 720 months, that is 60 years, before now.
            if (MinLetterDate == null)
                MinLetterDate = DateTime.Now.AddMonths(-720); 

            // The response flattens related entities (Currency, Invoice, Invoice.Project), so the
            // loaded detail must have these navigations set.
            var InvoiceDetail = new PMIS.Infrastructure.ViewModels.Accounting.InvoiceDetail
            {
                GUID = InvoiceDetailResult.GUID,
                Amount = InvoiceDetailResult.Amount,
                ConvertAmount = InvoiceDetailResult.ConvertAmount,
                CurrencyID = InvoiceDetailResult.CurrencyID,
                CurrencyName = InvoiceDetailResult.Currency.Name,              
                CreateDate = InvoiceDetailResult.CreateDate,
                DelayDescription = InvoiceDetailResult.DelayDescription,
                Description = InvoiceDetailResult.Description,
                InvoiceGUID = InvoiceDetailResult.Invoice.GUID,
                InvoiceTitleID = InvoiceDetailResult.InvoiceTitleID,
                LetterDate = InvoiceDetailResult.LetterDate == null
                    ? ""
                    : InvoiceDetailResult.LetterDate.ToString(),
                LetterNO = InvoiceDetailResult.LetterNO,
                ProjectGUID = InvoiceDetailResult.Invoice.Project.GUID.Value,
                MinLetterDate=MinLetterDate,
                CurrentStepBoundryTime=CurrentStepDetail!=null? CurrentStepDetail.CurrentStepBoundryTime:DateTime.Now.AddYears(10),
                RequestTitle = InvoiceDetailResult.Invoice.RequestTitle,
                InvoiceTypeID = InvoiceDetailResult.Invoice.InvoiceTypeID
            };

            return await Task.Run(() => Json(InvoiceDetail));
        }

        /// <summary>
        /// Returns whatever the repository reports as the next stage for the invoice.
        /// </summary>
        [HttpGet("GetNextInvoiceTitle/{InvoiceGUID}")]
        public async Task<IActionResult> GetNextInvoiceTitle(Guid InvoiceGUID)
        {
            var ToReturn = _unitofWork.InvoiceDetailExtend.GetNextInvoiceTitle(InvoiceGUID);

            return await Task.Run(() => Json(ToReturn));
        }

        [HttpGet("GetCurrentInvoiceTitle/{InvoiceGUID}/{InvoiceTitleID}")]
        public async Task<IActionResult> GetNextInvoiceTitle(Guid InvoiceGUID,int InvoiceTitleID)
        {
            var ToReturn = _unitofWork.InvoiceDetailExtend.GetNextInvoiceTitle(InvoiceGUID);

            return await Task.Run(() => Json(ToReturn));
        }

        /// <summary>
        /// Appends a new step to an invoice. If InvoiceGUID is null, it first creates the invoice
        /// from the project and request fields.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> Post([FromBody]InvoiceDetail InvoiceDetail)
        {
            if (!ModelState.IsValid)
            { return await Task.Run(()=> BadRequest()); }

            var _Project = _unitofWork.ProjectExtend.GetByGUID(InvoiceDetail.ProjectGUID);
            var _User = _unitofWork.UserExtend.GetByGUID(HttpContext.User.GetUserGUID());

            // A Contractor is refused any stage above 1.
            if (_User.UserTypeID == (int)CommonPMIS.UserTypeEnum.Contractor && InvoiceDetail.InvoiceTitleID > 1)
            {
                return await Task.Run(() => BadRequest("پیمانکار عزیز شما فقط میتوانید درخواست را ایجاد نمایید، سایر مراحل توسط بخشهای دیگر تکمیل خواهد شد"));
            }
            // An Executor may submit only stages 2 and 3; any other stage ID is refused.
            if (_User.UserTypeID == (int)CommonPMIS.UserTypeEnum.Executor)
            {
                if (InvoiceDetail.InvoiceTitleID > 3 || InvoiceDetail.InvoiceTitleID < 2)
                {
                    return await Task.Run(() => BadRequest("مجری عزیز شما فقط میتوانید مراحل 2 و 3 را تکمیل نمایید، سایر مراحل توسط بخشهای دیگر تکمیل خواهد شد"));
                }
            }

            var _Invoice = new PMIS.Domain.Entities.Accounting.Invoice();
            var IsNew = true;
            // A supplied InvoiceGUID means the step is added to an existing invoice; the project
            // check and header setup below apply only to a new one.
            if (InvoiceDetail.InvoiceGUID != null)
            {
                _Invoice = _unitofWork.InvoiceExtend.GetByGUID(InvoiceDetail.InvoiceGUID.Value);
                IsNew = false;
            }
            else
            {
                if (_Project == null)
                {
                    return await Task.Run(() => BadRequest("پروژه جهت ثبت صورت حساب مشخص نشده است"));
                }

                _Invoice.GUID = Guid.NewGuid();
                _Invoice.Project = _Project;
                // The requested amount is stored in converted form, for example Amount 1000 with
                // ConvertAmount 3 gives RequestAmount 3000. Both values must be present, since
                // .Value is read.
                _Invoice.RequestAmount = InvoiceDetail.Amount.Value* InvoiceDetail.ConvertAmount.Value;
                _Invoice.PayAmount = 0;
                _Invoice.TotalProcessDay = 0;
                _Invoice.CreateUserID = _User.ID;
                _Invoice.LetterDate = DateTime.Parse(InvoiceDetail.LetterDate);
                _Invoice.LetterShamsiDate = MyType.CPersian(InvoiceDetail.LetterDate);
                _Invoice.isClosed = false;
                _Invoice.RequestTitle = InvoiceDetail.RequestTitle;
                _Invoice.InvoiceTypeID = InvoiceDetail.InvoiceTypeID;

            }
            // The config row gives the ID of the account secretary. Only that user's RequestTitle
            // is applied to an existing invoice.
            var AccountSecretaryUserID = _unitofWork.PortalConfigs.GetAll().Where(w => w.KeyParam == "AccountSecretaryUserID").FirstOrDefault();
            if (_User.ID == MyType.CInt(AccountSecretaryUserID.KeyValue))
            {
                _Invoice.RequestTitle = InvoiceDetail.RequestTitle;
            }

            var _InvoiceDetail = new PMIS.Domain.Entities.Accounting.InvoiceDetail
            {
                GUID = Guid.NewGuid()
            };
            // The stored stage is forced to 1 for a new invoice. The stage checks below still use
            // the InvoiceTitleID from the request.
            if (IsNew)
            {
                _InvoiceDetail.InvoiceTitleID = 1;
            }
            else
            {
                _InvoiceDetail.InvoiceTitleID = InvoiceDetail.InvoiceTitleID;
            }
            // Stage 8 copies the converted amount into PayAmount and closes the invoice.
            if (InvoiceDetail.InvoiceTitleID == 8)
            {
                _Invoice.PayAmount = InvoiceDetail.Amount.Value * InvoiceDetail.ConvertAmount.Value;
                _Invoice.isClosed = true;
            }
            DateTime prevDate;
            prevDate = DateTime.Now;
            // For a later stage on an invoice that already has steps, the previous date is the
            // letter date of the existing step with the highest RowOrder. Otherwise it stays at
            // now.
            if (InvoiceDetail.InvoiceTitleID > 1 && _Invoice.InvoiceDetails.Count > 0)
            {
                prevDate = _Invoice.InvoiceDetails.OrderByDescending(o => o.InvoiceTitle.RowOrder).Select(s => s.LetterDate.Value).FirstOrDefault();
            }
            var InvoiceTitle = _unitofWork.InvoiceTitles.GetAll().Where(w => w.ID == InvoiceDetail.InvoiceTitleID).FirstOrDefault();
            // The recommended date is the previous date plus the stage's WaitDay. The stage ID
            // must exist in InvoiceTitles.
            var recommendedDate = prevDate.AddDays(InvoiceTitle.WaitDay);

            _InvoiceDetail.CreateUser = _User;
            _InvoiceDetail.CreateDate = DateTime.Now;
            _InvoiceDetail.LetterNO = InvoiceDetail.LetterNO;
            _InvoiceDetail.LetterDate = DateTime.Parse(InvoiceDetail.LetterDate);
            _InvoiceDetail.LetterShamsiDate = MyType.CPersian(InvoiceDetail.LetterDate);
            _InvoiceDetail.Amount = InvoiceDetail.Amount;
            _InvoiceDetail.ConvertAmount = InvoiceDetail.ConvertAmount;
            _InvoiceDetail.CurrencyID = InvoiceDetail.CurrencyID;
            _InvoiceDetail.Description = InvoiceDetail.Description;
            _InvoiceDetail.DelayDescription = InvoiceDetail.DelayDescription;
            _InvoiceDetail.AttachFileName = "";
            // The weekly report is looked up by project and letter date, so ProjectGUID must
            // resolve to a project even when the invoice already exists.
            _InvoiceDetail.WeeklyReportID= _unitofWork.ProjectReportExtend.GetReportNOForProjectIDDate(_Project.ID,DateTime.Parse(InvoiceDetail.LetterDate));
            // The first stage has no predecessor, so both day counts are zero.
            if (_InvoiceDetail.InvoiceTitleID == 1)
            {
                _InvoiceDetail.ProcessDay = 0;
                _InvoiceDetail.DelayDay = 0;
            }
            else
            {
                // Worked case: previous date at day 0, WaitDay 7 and letter date at day 10 give
                // ProcessDay 10 and DelayDay 3. A letter date at day 5 gives DelayDay -2, which is
                // clamped to 0.
                _InvoiceDetail.ProcessDay = MyType.CInt(( DateTime.Parse(InvoiceDetail.LetterDate) - prevDate).TotalDays);
                _InvoiceDetail.DelayDay = MyType.CInt(( DateTime.Parse(InvoiceDetail.LetterDate) - recommendedDate).TotalDays);
                if (_InvoiceDetail.DelayDay < 0)
                    _InvoiceDetail.DelayDay = 0;
            }
            
            _Invoice.InvoiceDetails.Add(_InvoiceDetail);
            // Only a new invoice needs adding to the repository. An existing one was loaded
            // through the unit of work, and the detail is attached through its collection.
            if (IsNew)
            {
                _unitofWork.Invoices.Add(_Invoice);
            }
            if (_unitofWork.Complete(true) == 0)
            { return await Task.Run(() => BadRequest()); }

            // The response is the invoice GUID, including when a new invoice was just created.
            return await Task.Run(() => Json(_Invoice.GUID));
        }

        /// <summary>
        /// Updates several steps of one invoice at once from grid rows. The invoice is taken from
        /// the first row, so the list must be non-empty, and every row's GUID must match a detail
        /// of that invoice.
        /// </summary>
        [HttpPost("SaveAllStep")]
        public async Task<IActionResult> SaveAllStep([FromBody] System.Collections.Generic.List<InvoiceDetailForGrid> InvoiceDetails)
        {
            if (!ModelState.IsValid)
            { return await Task.Run(() => BadRequest()); }

            var _Invoice= _unitofWork.InvoiceDetailExtend.GetByGUID(InvoiceDetails.FirstOrDefault().GUID.Value).Invoice;
            foreach (var InvoiceDetail in InvoiceDetails)
            {
                
                // Each row is matched to a detail already in the invoice's collection, not
                // reloaded from the repository.
                var cInvoiceDetail = _Invoice.InvoiceDetails.Where(w => w.GUID == InvoiceDetail.GUID.Value).FirstOrDefault();
                // The first row without a letter date ends the loop, so rows after it are not
                // applied.
                if (InvoiceDetail.LetterDate == null)
                    break;
                cInvoiceDetail.LetterShamsiDate = MyType.CPersian( InvoiceDetail.LetterDate);
                cInvoiceDetail.Amount = InvoiceDetail.Amount;
                cInvoiceDetail.ConvertAmount = InvoiceDetail.ConvertAmount;
                cInvoiceDetail.LetterNO = InvoiceDetail.LetterNO;
                cInvoiceDetail.LetterDate = InvoiceDetail.LetterDate;
                cInvoiceDetail.CurrencyID = InvoiceDetail.CurrencyID;
                
                // Stage 1 keeps zero day counts. Later stages recompute them from the nearest
                // earlier stage by RowOrder.
                if (cInvoiceDetail.InvoiceTitleID == 1)
                {
                    cInvoiceDetail.ProcessDay = 0;
                    cInvoiceDetail.DelayDay = 0;
                }
                else
                {
                    DateTime prevDate;
                    prevDate = DateTime.Now;
                    if (cInvoiceDetail.InvoiceTitleID > 1 && _Invoice.InvoiceDetails.Count>0)
                    {
                        // Only details with a lower RowOrder than this one are considered, and the
                        // latest of those gives the previous date. If there is none,
                        // FirstOrDefault yields the default DateTime.
                        prevDate = _Invoice.InvoiceDetails.Where(w=>w.InvoiceTitle.RowOrder< 
                        cInvoiceDetail.InvoiceTitle.RowOrder).OrderByDescending(o=>o.InvoiceTitle.RowOrder).Select(s => s.LetterDate.Value).FirstOrDefault();
                    }
                    var InvoiceTitle = _unitofWork.InvoiceTitles.GetAll().Where(w => w.ID == cInvoiceDetail.InvoiceTitleID).FirstOrDefault();
                    var recommendedDate = prevDate.AddDays(InvoiceTitle.WaitDay);

                    // Day counts use the letter date just copied from the row, with the same clamp
                    // of negative delay to zero as in Post.
                    cInvoiceDetail.ProcessDay = MyType.CInt((cInvoiceDetail.LetterDate.Value - prevDate).TotalDays);
                    cInvoiceDetail.DelayDay= MyType.CInt((cInvoiceDetail.LetterDate.Value - recommendedDate).TotalDays);
                    if (cInvoiceDetail.DelayDay < 0)
                        cInvoiceDetail.DelayDay = 0;
                }
            }
            // Any detail of the invoice still without a letter date is removed before saving.
            foreach(var det in _Invoice.InvoiceDetails)
            {
                if (det.LetterDate == null) _unitofWork.InvoiceDetails.Remove(det);
            }
            if (_unitofWork.Complete(true) == 0)
            { return await Task.Run(() => BadRequest()); }
            return await Task.Run(() => Ok());
        }
                


        /// <summary>
        /// Edits one existing step. A step that already has later steps may be changed only by the
        /// account secretary.
        /// </summary>
        [HttpPut("{GUID}")]
        public async Task<IActionResult> Put(Guid GUID, [FromBody]PMIS.Infrastructure.ViewModels.Accounting.InvoiceDetail InvoiceDetail)
        {
            if (!ModelState.IsValid)
            { return await Task.Run(()=> BadRequest()); }
            var _User = _unitofWork.UserExtend.GetByGUID(HttpContext.User.GetUserGUID());
            var AccountSecretaryUserID = _unitofWork.PortalConfigs.GetAll().Where(w => w.KeyParam == "AccountSecretaryUserID").FirstOrDefault();
            if (_unitofWork.InvoiceDetailExtend.HasNextLevel(InvoiceDetail.InvoiceGUID.Value, InvoiceDetail.InvoiceTitleID)
                && _User.ID != MyType.CInt(AccountSecretaryUserID.KeyValue))
            {
                return await Task.Run(() => BadRequest("به علت داشتن مراحل بعدی قابل تغییر نمی باشد و تنها دبیر کل مالی میتواند آنرا تغییر دهد."));
            }
            var _Project = _unitofWork.ProjectExtend.GetByGUID(InvoiceDetail.ProjectGUID);

            // The detail is loaded by the route GUID, while the next-level check above used
            // InvoiceGUID and InvoiceTitleID from the body.
            var _InvoiceDetail = _unitofWork.InvoiceDetailExtend.GetByGUID(GUID);

            var _Invoice=_InvoiceDetail.Invoice;
            // Only the account secretary can change the invoice header's RequestTitle and
            // InvoiceTypeID.
            if (_User.ID== MyType.CInt(AccountSecretaryUserID.KeyValue))
            {
                _Invoice.RequestTitle=InvoiceDetail.RequestTitle;
                _Invoice.InvoiceTypeID = InvoiceDetail.InvoiceTypeID;
            }

            _InvoiceDetail.Amount = InvoiceDetail.Amount;
            _InvoiceDetail.DelayDescription = InvoiceDetail.DelayDescription;
            _InvoiceDetail.Description = InvoiceDetail.Description;
            _InvoiceDetail.LetterDate = DateTime.Parse(InvoiceDetail.LetterDate);
            _InvoiceDetail.LetterShamsiDate = MyType.CPersian( InvoiceDetail.LetterDate);
            _InvoiceDetail.LetterNO = InvoiceDetail.LetterNO;
            _InvoiceDetail.CurrencyID = InvoiceDetail.CurrencyID;
            _InvoiceDetail.ConvertAmount = InvoiceDetail.ConvertAmount;
            _InvoiceDetail.WeeklyReportID = _unitofWork.ProjectReportExtend.GetReportNOForProjectIDDate(_Project.ID, DateTime.Parse(InvoiceDetail.LetterDate));
            // Editing the stored stage 1 also moves the invoice header's letter date, so the
            // header and the first step stay in step.
            if (_InvoiceDetail.InvoiceTitleID == 1)
            {
                _InvoiceDetail.Invoice.LetterDate = DateTime.Parse(InvoiceDetail.LetterDate);
                _InvoiceDetail.Invoice.LetterShamsiDate = MyType.CPersian( InvoiceDetail.LetterDate);
                _InvoiceDetail.ProcessDay = 0;
                _InvoiceDetail.DelayDay = 0;
            }
            else
            {
                // Stage 8 in the request sets PayAmount to the converted amount and closes the
                // invoice, as in Post.
                if (InvoiceDetail.InvoiceTitleID == 8)
                {
                    _InvoiceDetail.Invoice.PayAmount =  InvoiceDetail.Amount.Value* InvoiceDetail.ConvertAmount.Value;                    
                    _InvoiceDetail.Invoice.isClosed = true;
                }
                var RowNumber = _unitofWork.InvoiceTitles.Get(InvoiceDetail.InvoiceTitleID).RowOrder;
                DateTime prevDate;
                prevDate = DateTime.Now;
                if (InvoiceDetail.InvoiceTitleID > 1 && _Invoice.InvoiceDetails.Count > 0)
                {
                    // First() throws if no detail has a lower RowOrder than the edited stage, so a
                    // non-first stage needs an earlier step to exist.
                    prevDate = _Invoice.InvoiceDetails.Where(w=>w.InvoiceTitle.RowOrder< RowNumber).OrderByDescending(o=>o.InvoiceTitle.RowOrder).Select(s => s.LetterDate.Value).First();
                }
                var InvoiceTitle = _unitofWork.InvoiceTitles.GetAll().Where(w => w.ID == InvoiceDetail.InvoiceTitleID).FirstOrDefault();
                var recommendedDate = prevDate.AddDays(InvoiceTitle.WaitDay);

                // Same day counting as Post, measured from the new letter date.
                _InvoiceDetail.ProcessDay = MyType.CInt((DateTime.Parse(InvoiceDetail.LetterDate) - prevDate).TotalDays);
                _InvoiceDetail.DelayDay = MyType.CInt((DateTime.Parse(InvoiceDetail.LetterDate) - recommendedDate).TotalDays);
                if (_InvoiceDetail.DelayDay < 0)
                    _InvoiceDetail.DelayDay = 0;
            }
            if (_unitofWork.Complete(true) == 0)
            { return await Task.Run(()=> BadRequest()); }
            
            return await Task.Run(() => Json(_InvoiceDetail.Invoice.GUID));

        }

        /// <summary>
        /// Removes one step. Only the last step by RowOrder may go, and only its creator or the
        /// account secretary may remove it.
        /// </summary>
        [HttpDelete("{GUID}/{UserGUID}")]
        public async Task<IActionResult> Delete(Guid GUID, Guid UserGUID)
        {
            if (GUID==Guid.Empty)
            { return await Task.Run(()=> BadRequest()); }
            var InvoiceDetail = _unitofWork.InvoiceDetailExtend.GetByGUID(GUID);

            // Any detail of the same invoice with a higher RowOrder blocks the delete.
            var exist = _unitofWork.InvoiceDetails.GetAll().Where(x => x.InvoiceID == InvoiceDetail.InvoiceID && x.InvoiceTitle.RowOrder > InvoiceDetail.InvoiceTitle.RowOrder).FirstOrDefault();

            var _User = _unitofWork.UserExtend.GetByGUID(HttpContext.User.GetUserGUID());
            var CreateUser = _unitofWork.Users.Get(InvoiceDetail.CreateUserID);
            var AccountSecretaryUserID = _unitofWork.PortalConfigs.GetAll().Where(w => w.KeyParam == "AccountSecretaryUserID").FirstOrDefault();
            if (exist != null)
            {
                return await Task.Run(() => BadRequest("برای پاک کردن ردیف میبایست ابتدا ردیفهای پایین تر حذف گردند."));
            }
            // When the caller is not the creator, or either user cannot be found, the request
            // passes only if the caller is the account secretary.
            if (_User == null || CreateUser == null || _User.ID != CreateUser.ID)
            {
                if (_User == null || _User.ID != MyType.CInt(AccountSecretaryUserID.KeyValue))
                {
                    return await Task.Run(()=> BadRequest("این رکورد را تنها نقش کاربری ایجاد کننده یا دبیر کل مالی میتواند حذف کند"));
                }
                    
            }
            if(_unitofWork.InvoiceDetailExtend.HasNextLevel(InvoiceDetail.Invoice.GUID, InvoiceDetail.InvoiceTitleID))
            {
                return await Task.Run(() => BadRequest("به علت داشتن مراحل بعدی قابل تغییر نمی باشد"));
            }
            var _InvoiceDetail = _unitofWork.InvoiceDetailExtend.GetByGUID(GUID);
            var _Invoice = _InvoiceDetail.Invoice;
            // Removing the final step reopens the invoice and resets PayAmount to zero.
            if (_InvoiceDetail.InvoiceTitle.isFinalStep)
            {
                _Invoice.isClosed = false;
                _Invoice.PayAmount = 0;
            }
            // When this is the invoice's only step, the invoice is removed together with it.
            if (_Invoice.InvoiceDetails.Count ==1)
            {
                _unitofWork.InvoiceDetails.Remove(_InvoiceDetail);
                _unitofWork.Invoices.Remove(_Invoice);

            }
            else
            {
                _unitofWork.InvoiceDetails.Remove(_InvoiceDetail);
            }
            
            if (_unitofWork.Complete(true) == 0)
            { return await Task.Run(()=> BadRequest()); }
            return await Task.Run(()=> Ok());
        }

    }
}
