/*
 * Serves issue status records over HTTP to authorized callers in the same shape as the priority
 * endpoints: a filtered, paged list, a full sorted list for dropdowns, lookup by ID, and create,
 * update and delete. Every action uses the IssueStatuses repository of the injected unit of work.
 * Nothing is written until Complete runs, and a zero result from it becomes a 400 response.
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
    public class IssueStatusController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;

        public IssueStatusController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }
        /// <summary>
        /// The page size, skip offset and name filter come from request headers bound into
        /// HeaderHelper, and the reply has the form { array, count }.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {
            var enumerable = _unitofWork.IssueStatuses.GetAll();
            // A filter that is null, empty or the string "null" adds no Where clause.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                enumerable = enumerable.Where(w => w.Name.Contains(HeaderHelper.filter));
            }
            // This counts all matches before Skip and Take, so clients get the full total
            // alongside one page.
            var TotalCount = enumerable.Count();
            if (HeaderHelper.pageSize > 0)
            {
                // Ordering by Name is applied before skipping so that consecutive pages do not
                // overlap. For example, pageSize 5 with TakeIndex 5 yields the sixth to tenth
                // statuses.
                enumerable = enumerable.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }
            var AllIssueStatus = enumerable.Select(s => new IssueStatus { ID = s.ID, Name = s.Name }).OrderBy(o => o.Name).ToList();
            return await Task.Run(() => Json(new { array = AllIssueStatus, count = TotalCount }));
        }

        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {
            var enumerable = _unitofWork.IssueStatuses.GetAll();
            var AllIssueStatus = _mapper.Map<List<IssueStatus>>(enumerable.OrderBy(o => o.Name));
            return await Task.Run(() => Json(AllIssueStatus));
        }

        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            var IssueStatus = _unitofWork.IssueStatuses.Get(ID);
            var IssueStatusViewModel = new IssueStatus() { ID = IssueStatus.ID, Name = IssueStatus.Name };
            return await Task.Run(() => Json(IssueStatusViewModel));
        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody]IssueStatus IssueStatus)
        {
            // A body that fails model validation gets 400 before anything is queued on the unit of
            // work.
            if (!ModelState.IsValid)
            {
                return await Task.Run(() => BadRequest());
            }
            var _IssueStatus = _mapper.Map<PMIS.Domain.Entities.Problem.IssueStatus>(IssueStatus);
            _unitofWork.IssueStatuses.Add(_IssueStatus);
            // A zero from Complete means the insert is reported as failed with 400. Otherwise the
            // new status's ID is returned.
            if (_unitofWork.Complete() == 0)
            {
                return await Task.Run(() => BadRequest());
            }
            return await Task.Run(() => Json(_IssueStatus.ID));
        }

        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody]IssueStatus IssueStatus)
        {
            if (!ModelState.IsValid)
            {
                return await Task.Run(() => BadRequest());
            }
            // The route ID chooses the stored row, and the mapper then overwrites it with the
            // body's values.
            var _IssueStatus = _unitofWork.IssueStatuses.Get(ID);
            _mapper.Map(IssueStatus, _IssueStatus);
            if (_unitofWork.Complete() == 0)
            {
                return await Task.Run(() => BadRequest());
            }
            return await Task.Run(() => Json(_IssueStatus.ID));
        }

        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // Zero is rejected as an ID before any lookup or removal happens.
            if (ID == 0)
            {
                return await Task.Run(() => BadRequest());
            }
            Domain.Entities.Problem.IssueStatus currentIssueStatus = _unitofWork.IssueStatuses.Get(ID);
            _unitofWork.IssueStatuses.Remove(currentIssueStatus);
            // The removal only takes effect on Complete, and a zero result is reported as 400.
            if (_unitofWork.Complete() == 0)
            {
                return await Task.Run(() => BadRequest());
            }
            return await Task.Run(() => Ok());
        }
    }
}
