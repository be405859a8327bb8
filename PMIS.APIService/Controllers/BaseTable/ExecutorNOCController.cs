/*
 * Exposes create, read, update and delete endpoints over the unit of work's ExecutorNOCs
 * repository, behind authorization and the PMISPolicy CORS policy. Reads turn domain entities into
 * the ExecutorNOC view model, either with a hand-written Select or through AutoMapper. Writes map
 * the other way through AutoMapper and then call the unit of work's Complete(true). Each write
 * action treats a zero from Complete as failure and answers 400; on success it returns the row's
 * ID or an empty 200.
 */
using AutoMapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Cors;
using PMIS.Infrastructure.ViewModels.BaseTable;
using Microsoft.AspNetCore.Authorization;
using PMIS.Domain.Repository;
using PMIS.Domain.Entities.BaseTable;
using Microsoft.AspNetCore.Http;
using PMIS.APIService.HelperClass;



namespace PMIS.APIService.Controllers.BaseTable
{
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class ExecutorNOCController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;

        public ExecutorNOCController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }
        /// <summary>
        /// Returns one page of rows plus the count of all matches, with paging and filter values
        /// bound from request headers through HeaderHelper. The filter is skipped when it is null,
        /// empty or the literal text "null", so a client sending the string null gets the
        /// unfiltered list.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {
            var dbQuery = this._unitofWork.ExecutorNOCs.GetAll();
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                dbQuery = dbQuery.Where(w => w.Name.Contains(HeaderHelper.filter));
            }
            // Counted after filtering but before paging, so total covers every match. With 45
            // matches, pageSize 10 and TakeIndex 20, the response holds rows 21 to 30 by name and
            // total 45.
            int TotalCount = dbQuery.Count();
            // A pageSize of zero or less leaves paging off, and the whole filtered set comes back.
            if (HeaderHelper.pageSize > 0)
            {
                dbQuery = dbQuery.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }

            // Sorting by Name again here keeps the result in name order even when the paging
            // branch did not run.
            var AllExecutorNOC = dbQuery.Select(s => new PMIS.Infrastructure.ViewModels.BaseTable.ExecutorNOC
            {
                ID = s.ID,
                Name = s.Name,
                ExecutorNOCDisabled = s.ExecutorNOCDisabled
            }).OrderBy(o => o.Name).ToList();

            var result = await Task.Run(() => Json(new
            {
                data = AllExecutorNOC,
                total = TotalCount
            }));
            return result;
        }
        /// <summary>
        /// Unpaged and unfiltered list for drop-downs. AutoMapper turns the name-ordered query into
        /// view models, so which fields appear depends on the mapping profile.
        /// </summary>
        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {
            var dbQuery = this._unitofWork.ExecutorNOCs.GetAll();
            var AllExecutorNOC = _mapper.Map<List<PMIS.Infrastructure.ViewModels.BaseTable.ExecutorNOC>>(dbQuery.OrderBy(o => o.Name));
            var result = await Task.Run(() => Json(AllExecutorNOC));
            return result;
        }
        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            // Only ID, Name and ExecutorNOCDisabled are copied into the response model.
            var o = this._unitofWork.ExecutorNOCs.Get(ID);
            PMIS.Infrastructure.ViewModels.BaseTable.ExecutorNOC ExecutorNOC = new PMIS.Infrastructure.ViewModels.BaseTable.ExecutorNOC
            {
                ID = o.ID,
                Name = o.Name,
                ExecutorNOCDisabled = o.ExecutorNOCDisabled
            };
            var result = await Task.Run(() => Json(ExecutorNOC));
            return result;
        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody]  PMIS.Infrastructure.ViewModels.BaseTable.ExecutorNOC ExecutorNOC)
        {
            if (!ModelState.IsValid)
            {
                var result1 = await Task.Run(() => BadRequest());
                return result1;
            }
            // AutoMapper builds a fresh entity from the posted model, and its ID is read back only
            // after Complete has run the save.
            PMIS.Domain.Entities.BaseTable.ExecutorNOC _ExecutorNOC = _mapper.Map<PMIS.Domain.Entities.BaseTable.ExecutorNOC>(ExecutorNOC);
            _unitofWork.ExecutorNOCs.Add(_ExecutorNOC);
            if (_unitofWork.Complete(true) == 0)
            {
                var result2 = await Task.Run(() => BadRequest());
                return result2;
            }
            var result = await Task.Run(() => Json(_ExecutorNOC.ID));
            return result;
        }

        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody]  PMIS.Infrastructure.ViewModels.BaseTable.ExecutorNOC ExecutorNOC)
        {
            if (!ModelState.IsValid)
            {
                var result1 = await Task.Run(() => BadRequest());
                return result1;
            }
            // The route ID selects the row to load. Mapping the posted model onto that same
            // instance is what makes Complete persist the changes.
            PMIS.Domain.Entities.BaseTable.ExecutorNOC _ExecutorNOC = _unitofWork.ExecutorNOCs.Get(ID);
            _mapper.Map(ExecutorNOC, _ExecutorNOC);
            if (_unitofWork.Complete(true) == 0)
            {
                var result2 = await Task.Run(() => BadRequest());
                return result2;
            }
            var result = await Task.Run(() => Json(_ExecutorNOC.ID));
            return result;
        }

        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // An ID of 0 is refused before any repository lookup or removal takes place.
            if (ID == 0)
            {
                var result1 = await Task.Run(() => BadRequest());
                return result1;
            }

            PMIS.Domain.Entities.BaseTable.ExecutorNOC objItem = this._unitofWork.ExecutorNOCs.Get(ID);

            this._unitofWork.ExecutorNOCs.Remove(objItem);
            if (_unitofWork.Complete(true) == 0)
            {
                var result2 = await Task.Run(() => BadRequest());
                return result2;
            }
            var result = await Task.Run(() => Ok());
            return result;
        }
    }
}
