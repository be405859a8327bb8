/*
 * Serves software operation records over HTTP: a filtered, paged list, a list for one form, a
 * single record, and create, update and delete. GetAll and Get read through
 * _unitofWork.SoftwareOperationExtend, while GetBySoftwareForm and every write go through
 * _unitofWork.SoftwareOperations. Each write follows the same steps: map or load the entity, stage
 * the change, commit with Complete(true), and answer 400 when that returns 0 or Ok with the
 * entity's ID otherwise. Both list endpoints return JSON shaped as DataList plus TotalCount.
 */
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PMIS.APIService.HelperClass;
using PMIS.Domain.Repository;
using PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareOperation;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PMIS.APIService.Controllers.AthunticationBaseTable
{
    [EnableCors("PMISPolicy")]
    [Authorize]
    [Route("api/[controller]")]
    [ApiController]
    public class SoftwareOperationController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;

        public SoftwareOperationController(IMapper mapper, IUnitOfWork unitOfWork,
                                            IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }
        [HttpPost("GetAll")]
        public async Task<IActionResult> GetAll([FromBody] FilterSoftwareOperation FilterSoftwareOperation,[FromHeader] HeaderHelper HeaderHelper)
        {

            // The query is narrowed one filter at a time, and each filter applies only when its
            // field is set.
            var queryAllWhere = _unitofWork.SoftwareOperationExtend.GetAll();

            // A null, zero or negative SoftwareID adds no filter, so it is treated the same as
            // leaving the field out.
            if (FilterSoftwareOperation.SoftwareID != null && FilterSoftwareOperation.SoftwareID > 0)
                queryAllWhere = queryAllWhere.Where(w => w.SoftwareID == FilterSoftwareOperation.SoftwareID);


            if (FilterSoftwareOperation.SoftwareFormID != null && FilterSoftwareOperation.SoftwareFormID > 0)
                queryAllWhere = queryAllWhere.Where(w => w.SoftwareFormID == FilterSoftwareOperation.SoftwareFormID);


            // Any non-null OperationName is matched as a substring of the operation's Name.
            if (FilterSoftwareOperation.OperationName != null)
                queryAllWhere = queryAllWhere.Where(w => w.Name.Contains(FilterSoftwareOperation.OperationName));


            //اعمال شروط جستجو

            int TotalCount = queryAllWhere.Count();

            // TotalCount is taken above, after filtering but before ordering and paging, so it
            // counts every match and not just the rows on this page.
            queryAllWhere = queryAllWhere.OrderBy(o => o.SoftwareName).ThenBy(o => o.Name).AsQueryable();
            // When pageSize is 0 or less, every matching row is returned; otherwise, for example,
            // TakeIndex 20 and pageSize 10 return matches 21 to 30 in this order.
            if (HeaderHelper.pageSize > 0)
            {
                queryAllWhere = queryAllWhere.Skip(HeaderHelper.TakeIndex).
                 Take(HeaderHelper.pageSize);
            }
            var Payload = queryAllWhere.ToList();

            // The anonymous object is serialized as { DataList, TotalCount }.
            var res = await Task.Run(() => Json(new { DataList = Payload, TotalCount }));
            return res;

        }

        [HttpGet("GetBySoftwareForm/{SoftwareFormID}")]
        public async Task<IActionResult> GetBySoftwareForm(int SoftwareFormID)
        {
            // Because queryAll is declared as IEnumerable, the Where, Count and Select below bind
            // to Enumerable and run over what GetAll(0, 0) returns.
            IEnumerable<Domain.Entities.Athuntication.AthunticationBaseTable.SoftwareOperation> queryAll = _unitofWork.SoftwareOperations.GetAll(0, 0);
            queryAll = queryAll.Where(w => w.SoftwareFormID == SoftwareFormID);
            int TotalCount = queryAll.Count();
            // Every row here belongs to the same form, so ordering by SoftwareFormName and then
            // Name comes down to ordering by Name.
            var Payload = queryAll.Select(s => new { ID = s.ID, Name = s.Name, SoftwareFormName = s.SoftwareForm.Name })
                            .OrderBy(o => o.SoftwareFormName).ThenBy(o => o.Name).ToList();
            var res = await Task.Run(() => Json(new { DataList = Payload, TotalCount }));
            return res;
        }

        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            // The record from SoftwareOperationExtend is serialized as it is, with no AutoMapper
            // step.
            var _SoftwareOperation = _unitofWork.SoftwareOperationExtend.Get(ID);
            var res = await Task.Run(() => Json(_SoftwareOperation));
            return res;
        }

        // POST api/<controller>
        [HttpPost]
        public async Task<IActionResult> Post([FromBody]SoftwareOperation SoftwareOperation)
        {
            // An invalid body gets a bare 400 before anything is staged.
            if (!ModelState.IsValid)
            {
                var err = await Task.Run(() => BadRequest());
                return err;
            }

            var _SoftwareOperation = _mapper.Map<Domain.Entities.Athuntication.AthunticationBaseTable.SoftwareOperation>(SoftwareOperation);
            // _SoftwareOperation.ID is read only after Complete, so the response carries the ID as
            // it stands after saving.
            _unitofWork.SoftwareOperations.Add(_SoftwareOperation);

            // Complete returning 0 is taken to mean nothing was written, and the client gets 400.
            if (_unitofWork.Complete(true) == 0)
            {
                var err = await Task.Run(() => BadRequest());
                return err;
            }
            var resLast = await Task.Run(() => Ok(_SoftwareOperation.ID));
            return resLast;
        }

        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody]SoftwareOperation SoftwareOperation)
        {
            if (!ModelState.IsValid)
            {
                var err = await Task.Run(() => BadRequest());
                return err;
            }

            // The route ID picks the stored row, and the body's fields are then mapped onto that
            // tracked entity in place.
            var _SoftwareOperation = _unitofWork.SoftwareOperations.Get(ID);
            _mapper.Map(SoftwareOperation, _SoftwareOperation);

            if (_unitofWork.Complete(true) == 0)
            {
                var err = await Task.Run(() => BadRequest());
                return err;
            }
            var resLast = await Task.Run(() => Ok(_SoftwareOperation.ID));
            return resLast;
        }

        // DELETE api/<controller>/5
        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // ID 0 is rejected before any lookup.
            if (ID == 0)
            {
                var err = await Task.Run(() => BadRequest());
                return err;
            }

            var SoftwareOperation = _unitofWork.SoftwareOperations.Get(ID);

            _unitofWork.SoftwareOperations.Remove(SoftwareOperation);

            if (_unitofWork.Complete(true) == 0)
            {
                var err = await Task.Run(() => BadRequest());
                return err;
            }
            // On success the ID of the removed record is returned.
            var resLast = await Task.Run(() => Ok(SoftwareOperation.ID));
            return resLast;
        }

    }

}
