/*
 * Serves payment types over an authorized HTTP API in the same shape as order types: a filtered,
 * paged list with a total count, a name-sorted combo list, lookup by ID, and create, update and
 * delete. Each action uses the unit of work's PaymentTypes repository, maps between the
 * PaymentType view model and the domain entity, and returns JSON. Changes take effect only when
 * Complete runs, and a zero result from it is answered with 400.
 */
using System;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PMIS.Domain.Repository;
using System.Linq;
using PMIS.APIService.HelperClass;
using PMIS.Infrastructure.ViewModels.BaseTable;
using AutoMapper;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Cors;

namespace PMIS.APIService.Controllers.BaseTable
{
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]

    public class PaymentTypeController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;

        public PaymentTypeController(IMapper mapper,
         IUnitOfWork unitOfWork,
          IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        [HttpGet]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {

            var AllPaymentType = _unitofWork.PaymentTypes.GetAll();
            // Treats null, empty and the text "null" alike, so a client that sends an unset value
            // as a string gets the full list.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" &&
                HeaderHelper.filter != "")
            {
                AllPaymentType = AllPaymentType.Where(w => w.Name.Contains(HeaderHelper.filter));
            }

            // The total is taken before Skip and Take, so a client can work out the page count.
            // For example, 35 matches with pageSize 10 give four pages.
            int TotalCount = AllPaymentType.Count();

            if (HeaderHelper.pageSize > 0)
            {
                // Paging needs a fixed order, so rows are sorted by name before Skip. A pageSize
                // of 0 returns all matches.
                AllPaymentType = AllPaymentType.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }

            var List = AllPaymentType.Select(s => new PaymentType
            {
                ID = s.ID,
                Name = s.Name

            }).OrderBy(o => o.Name).ToList();


            return await Task.Run(() => Json(new { lst = List, count = TotalCount }));

        }

        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {

            var AllPaymentType = _unitofWork.PaymentTypes.GetAll().OrderBy(o => o.Name);

            var List = _mapper.Map<System.Collections.Generic.List<PaymentType>>(AllPaymentType);

            return await Task.Run(() => Json(List));
        }



        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            var o = _unitofWork.PaymentTypes.Get(ID);
            var PaymentType = new PaymentType
            {
                ID = o.ID,
                Name = o.Name
            };
            return await Task.Run(() => Json(PaymentType));


        }


        [HttpPost]
        public async Task<IActionResult> Post([FromBody] PaymentType PaymentType)
        {
            if (!ModelState.IsValid)
                return await Task.Run(() => BadRequest());

            // The mapper builds a new domain entity from the body. Its ID is returned only after
            // Complete has run.
            var _PaymentType = _mapper.Map<Domain.Entities.BaseTable.PaymentType>(PaymentType);
            _unitofWork.PaymentTypes.Add(_PaymentType);

            if (_unitofWork.Complete() == 0)
                return await Task.Run(() => BadRequest());

            return await Task.Run(() => Json(_PaymentType.ID));

        }



        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody] PaymentType PaymentType)
        {
            if (!ModelState.IsValid)
                return await Task.Run(() => BadRequest());

            var _PaymentType = _unitofWork.PaymentTypes.Get(ID);
            // The mapper writes onto the loaded entity instead of creating one, so Complete saves
            // the row chosen by the route ID.
            _mapper.Map(PaymentType, _PaymentType);

            if (_unitofWork.Complete() == 0)
                return await Task.Run(() => BadRequest());

            return await Task.Run(() => Json(_PaymentType.ID));


        }

        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // Rejects ID 0 early with 400, before the repository is asked for a row.
            if (ID == 0)
                return await Task.Run(() => BadRequest());

            var _PaymentType = _unitofWork.PaymentTypes.Get(ID);
            _unitofWork.PaymentTypes.Remove(_PaymentType);
            if (_unitofWork.Complete() == 0)
                return await Task.Run(() => BadRequest());


            return await Task.Run(() => Ok());
        }



    }
}
