/*
 * Exposes the Critical Task Type lookup table over HTTP to authorized callers, with list, combo,
 * single-item, create, update and delete actions. Each action reaches storage only through the
 * injected unit of work. Its repository finds, adds and removes entities, and its Complete call
 * returns an int. AutoMapper converts between domain entities and view models in both directions.
 * The write actions share one sequence: check the model state, change the data through the
 * repository, call Complete, and answer 400 when Complete returns zero.
 */
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PMIS.APIService.HelperClass;
using PMIS.Domain.Entities.BaseTable;
using PMIS.Domain.Repository;
using PMIS.Infrastructure.ViewModels.BaseTable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PMIS.APIService.Controllers.BaseTable
{
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class CriticalTaskTypeController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;
        public CriticalTaskTypeController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        // GET api/CriticalTaskType
        [HttpGet]
        public async Task<IActionResult> Get([FromHeader]HeaderHelper HeaderHelper)
        {
            // The query starts unfiltered, and each later step narrows it. Nothing is read until
            // Count or ToList runs.
            var CriticalTaskTypes = _unitofWork.CriticalTaskTypes.GetAll();
            var TotalCount = 0;
            // A filter header that is null, empty or the literal text "null" means no filtering.
            // This lets clients that serialise a missing value as "null" still receive every row.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                CriticalTaskTypes = CriticalTaskTypes.Where(w => w.Name.Contains(HeaderHelper.filter));
            }

            // The count is taken after filtering but before paging. So totalCount is the number of
            // matches across all pages, not the size of the page returned.
            TotalCount = CriticalTaskTypes.Count();

            if (HeaderHelper.pageSize > 0)
            {
                // Paging applies only when pageSize is positive; zero or a negative value returns
                // every match. With pageSize 10 and TakeIndex 20, rows 21 to 30 of the
                // name-ordered matches come back.
                CriticalTaskTypes = CriticalTaskTypes.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }
            var AllCriticalTaskType = CriticalTaskTypes.Select(s => new PMIS.Infrastructure.ViewModels.BaseTable.CriticalTaskType
            {
                ID = s.ID,
                Name = s.Name,
            }).OrderBy(o => o.Name).ToList();

            // The repository work above is synchronous. Task.Run only wraps the finished result to
            // fit the async signature.
            return await Task.Run(() => Json(new { data = AllCriticalTaskType, totalCount = TotalCount }));
        }

        // GET api/CriticalTaskType/GetForCombo
        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {
            // Every row is returned, sorted by name, with no filter or paging, and mapped whole
            // through AutoMapper.
            var CriticalTaskTypes = _unitofWork.CriticalTaskTypes.GetAll().OrderBy(o => o.Name);
            var AllCriticalTaskType = _mapper.Map<List<PMIS.Infrastructure.ViewModels.BaseTable.CriticalTaskType>>(CriticalTaskTypes);

            return await Task.Run(() => Json(AllCriticalTaskType));
        }

        // GET api/CriticalTaskType/5
        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            var o = _unitofWork.CriticalTaskTypes.Get(ID);
            var CriticalTaskType = new PMIS.Infrastructure.ViewModels.BaseTable.CriticalTaskType
            {
                ID = o.ID,
                Name = o.Name
            };

            return await Task.Run(() => Json(CriticalTaskType));
        }

        // POST api/CriticalTaskType
        [HttpPost]
        public async Task<IActionResult> Post([FromBody]PMIS.Infrastructure.ViewModels.BaseTable.CriticalTaskType CriticalTaskType)
        {
            if (!ModelState.IsValid)
            {
                return await Task.Run(() => BadRequest());
            }
            // A new entity is built from the posted view model. Its ID is read only after
            // Complete, and that value is what the caller receives.
            var _CriticalTaskType = _mapper.Map<PMIS.Domain.Entities.BaseTable.CriticalTaskType>(CriticalTaskType);
            _unitofWork.CriticalTaskTypes.Add(_CriticalTaskType);
            var result = _unitofWork.Complete();

            // A zero from Complete counts as nothing saved and is answered with 400.
            if (result == 0)
            {
                return await Task.Run(() => BadRequest());
            }
            return await Task.Run(() => Json(_CriticalTaskType.ID));
        }

        // PUT api/CriticalTaskType/5
        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody]PMIS.Infrastructure.ViewModels.BaseTable.CriticalTaskType CriticalTaskType)
        {
            if (!ModelState.IsValid)
            {
                return await Task.Run(() => BadRequest());
            }
            var _CriticalTaskType = _unitofWork.CriticalTaskTypes.Get(ID);
            // The incoming fields are copied onto the loaded entity in place, so Complete saves
            // changes to that existing object instead of adding a new one.
            _mapper.Map(CriticalTaskType, _CriticalTaskType);
            var result = _unitofWork.Complete();

            if (result == 0)
            {
                return await Task.Run(() => BadRequest());
            }

            return await Task.Run(() => Json(_CriticalTaskType.ID));
        }

        // DELETE api/CriticalTaskType/5
        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // An ID of zero is rejected before any lookup or removal takes place.
            if (ID == 0) return await Task.Run(() => BadRequest());
            var _CriticalTaskType = _unitofWork.CriticalTaskTypes.Get(ID);
            _unitofWork.CriticalTaskTypes.Remove(_CriticalTaskType);
            var result = _unitofWork.Complete();

            if (result == 0)
            {
                return await Task.Run(() => BadRequest());
            }
            return await Task.Run(() => Ok());
        }
    }
}
