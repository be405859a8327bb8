/*
 * Serves issue priority records over HTTP to authorized callers: a filtered, paged list, a full
 * name-sorted list for dropdowns, lookup by ID, and create, update and delete. Every action works
 * through the IssuePriorities repository of the injected unit of work. Writes are only saved when
 * Complete is called, and a zero result from it is answered with 400. View models are built by
 * hand from ID and Name or by the AutoMapper mapper.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PMIS.APIService.HelperClass;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using PMIS.Infrastructure.ViewModels.Problem;
using System.Threading.Tasks;
using PMIS.Infrastructure;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using PMIS.Domain.Repository;

namespace PMIS.APIService.Controllers.Problem
{
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class IssuePriorityController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;

        public IssuePriorityController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }
        /// <summary>
        /// Returns one page of priorities as { array, count }. It reads filter, pageSize and
        /// TakeIndex from request headers bound into HeaderHelper.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {
            var enumerable = _unitofWork.IssuePriorities.GetAll();
            // The literal text "null" counts as no filter, like a missing or empty value, so every
            // row is kept.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                enumerable = enumerable.Where(w => w.Name.Contains(HeaderHelper.filter));
            }
            // The count is taken after filtering but before paging, so it is the total of matching
            // rows, not the page size.
            var TotalCount = enumerable.Count();
            if (HeaderHelper.pageSize > 0)
            {
                // Sorting by Name before Skip keeps pages in a fixed order. With pageSize 10 and
                // TakeIndex 20, rows 21 to 30 by name come back; a pageSize of zero or less
                // returns every match.
                enumerable = enumerable.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }
            var AllIssuePriority = enumerable.Select(s => new IssuePriority { ID = s.ID, Name = s.Name }).OrderBy(o => o.Name).ToList();
            return await Task.Run(() => Json(new { array = AllIssuePriority, count = TotalCount }));
        }

        /// <summary>
        /// Returns the unfiltered, unpaged list sorted by Name, mapped by AutoMapper rather than
        /// field by field.
        /// </summary>
        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {
            var enumerable = _unitofWork.IssuePriorities.GetAll();
            var AllIssuePriority = _mapper.Map<List<IssuePriority>>(enumerable.OrderBy(o => o.Name));
            return await Task.Run(() => Json(AllIssuePriority));
        }

        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            var IssuePriority = _unitofWork.IssuePriorities.Get(ID);
            var IssuePriorityViewModel = new IssuePriority() { ID = IssuePriority.ID, Name = IssuePriority.Name };
            return await Task.Run(() => Json(IssuePriorityViewModel));
        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody]IssuePriority IssuePriority)
        {
            if (!ModelState.IsValid)
            {
                return await Task.Run(() => BadRequest());
            }
            var _IssuePriority = _mapper.Map<PMIS.Domain.Entities.Problem.IssuePriority>(IssuePriority);
            _unitofWork.IssuePriorities.Add(_IssuePriority);
            // Complete saves the queued insert. The ID is read after the save, so the value
            // returned is the one on the entity at that point.
            if (_unitofWork.Complete() == 0)
            {
                return await Task.Run(() => BadRequest());
            }
            return await Task.Run(() => Json(_IssuePriority.ID));
        }

        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody]IssuePriority IssuePriority)
        {
            if (!ModelState.IsValid)
            {
                return await Task.Run(() => BadRequest());
            }
            var _IssuePriority = _unitofWork.IssuePriorities.Get(ID);
            // Copies the body's values onto the entity loaded for the route ID, and Complete then
            // saves them.
            _mapper.Map(IssuePriority, _IssuePriority);
            if (_unitofWork.Complete() == 0)
            {
                return await Task.Run(() => BadRequest());
            }
            return await Task.Run(() => Json(_IssuePriority.ID));
        }

        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // An ID of 0 is refused before the repository is touched.
            if (ID == 0)
            {
                return await Task.Run(() => BadRequest());
            }
            Domain.Entities.Problem.IssuePriority currentIssuePriority = _unitofWork.IssuePriorities.Get(ID);
            _unitofWork.IssuePriorities.Remove(currentIssuePriority);
            if (_unitofWork.Complete() == 0)
            {
                return await Task.Run(() => BadRequest());
            }
            return await Task.Run(() => Ok());
        }
    }
}
