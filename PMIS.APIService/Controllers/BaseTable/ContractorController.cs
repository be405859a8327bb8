/*
 * Serves HTTP endpoints for contractor records: a paged, name-filtered list, an unpaged combo
 * list, a single lookup, and create, update and delete. Reads come from the unit of work's
 * Contractors repository and are projected or mapped by AutoMapper into the Contractor view model.
 * Writes go through the repository and are saved with Complete(true), and a zero result from that
 * call becomes a 400 response. Filtering and paging input comes from headers bound to
 * HeaderHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PMIS.APIService.HelperClass;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Domain.Repository;

namespace PMIS.APIService.Controllers.BaseTable
{
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class ContractorController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;     

        public ContractorController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        [HttpGet]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {
            var AllContractorGetAll = _unitofWork.Contractors.GetAll();
            // A missing or empty filter header, or one holding the literal "null", applies no name
            // filter.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null"  && HeaderHelper.filter != "")
            {
                AllContractorGetAll = AllContractorGetAll.Where(w => w.Name.Contains(HeaderHelper.filter));
            }
            // The total is taken after filtering and before paging, so it counts every match, not
            // just the returned page.
            int TotalCount = AllContractorGetAll.Count();
            // Paging applies only for a positive page size. TakeIndex is a row offset, so
            // TakeIndex 0 with pageSize 25 returns the first 25 contractors by name.
            if (HeaderHelper.pageSize > 0)
            {
                AllContractorGetAll = AllContractorGetAll.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }
            // Only ID, Name and ContractorDisabled reach the client, and the page is sorted by
            // name again after projection.
            List<Infrastructure.ViewModels.BaseTable.Contractor> AllContractor = AllContractorGetAll.Select(s => new Infrastructure.ViewModels.BaseTable.Contractor()
            {
                ID = s.ID,
                Name = s.Name,
                ContractorDisabled=s.ContractorDisabled
            }).OrderBy(o=>o.Name).ToList();
            // The page goes back together with the total from before paging, so the client can
            // show the full match count.
            var jsonResult = await Task.Run(() => Json(new JSonResultAjax<List<Infrastructure.ViewModels.BaseTable.Contractor>, int>(AllContractor, TotalCount)));
            return jsonResult;
        }


        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {
            // Every contractor is listed, disabled ones included, because no ContractorDisabled
            // filter is applied here.
            var AllContractorGetAll = _unitofWork.Contractors.GetAll();
            List<Infrastructure.ViewModels.BaseTable.Contractor> AllContractor = _mapper.Map<List<Infrastructure.ViewModels.BaseTable.Contractor>>(AllContractorGetAll.OrderBy(o => o.Name));
            var jsonResult = await Task.Run(() => Json(AllContractor));
            return jsonResult;
        }


        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            var _Contractor = _unitofWork.Contractors.Get(ID);
            Infrastructure.ViewModels.BaseTable.Contractor Contractor = new Infrastructure.ViewModels.BaseTable.Contractor()
            {
                ID = _Contractor.ID,
                Name = _Contractor.Name,
                ContractorDisabled = _Contractor.ContractorDisabled                
            };
            var jsonResult = await Task.Run(() => Json(Contractor));
            return jsonResult;
        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody] Infrastructure.ViewModels.BaseTable.Contractor Contractor)
        {
            if (!ModelState.IsValid)
            {
                var retBR = await Task.Run(() => BadRequest());
                return retBR;
            }
            // Unlike the company create, nothing is set after mapping, so ContractorDisabled keeps
            // whatever value the mapping took from the request.
            var _Contractor = _mapper.Map<Domain.Entities.BaseTable.Contractor>(Contractor);           
            _unitofWork.Contractors.Add(_Contractor);
            // A result of 0 from Complete(true) means nothing was saved and is reported as 400 Bad
            // Request.
            if (_unitofWork.Complete(true) == 0)
            {
                var retBR = await Task.Run(() => BadRequest());
                return retBR;
            }
            // The contractor's ID is returned once the save has succeeded.
            var jsonResult = await Task.Run(() => Json(_Contractor.ID));
            return jsonResult;
        }

        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody] Infrastructure.ViewModels.BaseTable.Contractor Contractor)
        {
            if (!ModelState.IsValid)
            {
                var retBR = await Task.Run(() => BadRequest());
                return retBR;
            }
            // The contractor is loaded by the route ID and the request is mapped onto it, so
            // Complete writes the changes to that existing row.
            var _Contractor = _unitofWork.Contractors.Get(ID);
            _mapper.Map(Contractor, _Contractor);
            if (_unitofWork.Complete(true) == 0)
            {
                var retBR = await Task.Run(() => BadRequest());
                return retBR;
            }
            var jsonResult = await Task.Run(() => Json(_Contractor.ID));
            return jsonResult;
        }

        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // ID 0 is refused before any lookup or removal.
            if (ID == 0)
            {
                var retBR = await Task.Run(() => BadRequest());
                return retBR;
            }
            var _Contractor = _unitofWork.Contractors.Get(ID);
            _unitofWork.Contractors.Remove(_Contractor);
            if (_unitofWork.Complete(true) == 0)
            {
                var retBR = await Task.Run(() => BadRequest());
                return retBR;
            }
            var retOk = await Task.Run(() => Ok());
            return retOk;

        }


    }
}
