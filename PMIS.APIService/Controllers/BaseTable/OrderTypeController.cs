/*
 * Serves order types over an authorized HTTP API: a filtered, paged list, a name-sorted list for
 * combo boxes, lookup by ID, and create, update and delete. Every action goes through the injected
 * unit of work's OrderTypes repository and answers with JSON or a bare status. Reads build
 * OrderType view models by hand or with the mapper. Writes are saved by Complete, and a zero
 * result from it becomes a 400.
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

    public class OrderTypeController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;

        public OrderTypeController(IMapper mapper,
         IUnitOfWork unitOfWork,
          IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        [HttpGet]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {

            var AllOrderType = _unitofWork.OrderTypes.GetAll();
            // Null, empty and the literal text "null" all mean no filter, so the name match is
            // applied only for real filter text.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" &&
                HeaderHelper.filter != "")
            {
                AllOrderType = AllOrderType.Where(w => w.Name.Contains(HeaderHelper.filter));
            }

            // Counted after filtering but before paging, so count is the total of all matches and
            // not the size of the page returned.
            int TotalCount = AllOrderType.Count();

            // A pageSize of zero or less skips paging and returns every match. With pageSize 10
            // and TakeIndex 20, the names ranked 21 to 30 come back.
            if (HeaderHelper.pageSize > 0)
            {
                AllOrderType = AllOrderType.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }

            // Sorted by name again after projection, so the unpaged branch is ordered too.
            var List = AllOrderType.Select(s => new OrderType
            {
                ID = s.ID,
                Name = s.Name

            }).OrderBy(o => o.Name).ToList();


            return await Task.Run(() => Json(new { lst = List, count = TotalCount }));

        }

        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {

            var AllOrderType = _unitofWork.OrderTypes.GetAll().OrderBy(o => o.Name);

            var List = _mapper.Map<System.Collections.Generic.List<OrderType>>(AllOrderType);

            return await Task.Run(() => Json(List));
        }



        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            var o = _unitofWork.OrderTypes.Get(ID);
            var OrderType = new OrderType
            {
                ID = o.ID,
                Name = o.Name
            };
            return await Task.Run(() => Json(OrderType));


        }


        [HttpPost]
        public async Task<IActionResult> Post([FromBody] OrderType OrderType)
        {
            if (!ModelState.IsValid)
                return await Task.Run(() => BadRequest());

            // The ID sent back is read from the entity after Complete, so it is whatever key the
            // save left on it.
            var _OrderType = _mapper.Map<Domain.Entities.BaseTable.OrderType>(OrderType);
            _unitofWork.OrderTypes.Add(_OrderType);

            if (_unitofWork.Complete() == 0)
                return await Task.Run(() => BadRequest());

            return await Task.Run(() => Json(_OrderType.ID));

        }



        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody] OrderType OrderType)
        {
            if (!ModelState.IsValid)
                return await Task.Run(() => BadRequest());

            var _OrderType = _unitofWork.OrderTypes.Get(ID);
            // Copies the body's fields onto the entity loaded by the route ID, and Complete then
            // saves that entity.
            _mapper.Map(OrderType, _OrderType);

            if (_unitofWork.Complete() == 0)
                return await Task.Run(() => BadRequest());

            return await Task.Run(() => Json(_OrderType.ID));


        }

        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // An ID of 0 is refused before any lookup or removal happens.
            if (ID == 0)
                return await Task.Run(() => BadRequest());

            var _OrderType = _unitofWork.OrderTypes.Get(ID);
            _unitofWork.OrderTypes.Remove(_OrderType);
            if (_unitofWork.Complete() == 0)
                return await Task.Run(() => BadRequest());


            return await Task.Run(() => Ok());
        }



    }
}
