/*
 * Serves the solution status endpoints under api/SolutionStatus through the SolutionStatuses
 * repository of the unit of work. A paged list filtered by name returns its rows with a total
 * count. A combo list follows the entities' OrderItem sequence. Single reads return ID and Name.
 * Create, update and delete each commit with Complete(true), and a zero result is answered with
 * 400 Bad Request.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using AutoMapper;
using PMIS.APIService.HelperClass;
using PMIS.Domain.Repository;
using PMIS.Infrastructure.ViewModels.Problem;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PMIS.APIService.Controllers.Problem
{
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class SolutionStatusController : Controller
    {

        /// <summary>
        /// Unit of work that exposes the SolutionStatuses repository and commits staged changes
        /// through Complete.
        /// </summary>
        private readonly IUnitOfWork _unitofWork;
        /// <summary>
        /// AutoMapper instance used to map between the SolutionStatus view model and the domain
        /// entity.
        /// </summary>
        private readonly IMapper _mapper;
       
        public SolutionStatusController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        [HttpGet]        
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {
            var AllSolutionStatusQuery = _unitofWork.SolutionStatuses.GetAll(0, 0);

            // Filtering is skipped when the filter header is missing, empty or the literal string
            // "null". Otherwise only names containing the text are kept.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                AllSolutionStatusQuery = AllSolutionStatusQuery.Where(w =>
                w.Name.Contains(HeaderHelper.filter));
            }
            // The count comes after filtering but before paging. For example, 30 matches with
            // pageSize 10 give totalCount 30 and ten rows.
            int TotalCount = AllSolutionStatusQuery.Count();
            if (HeaderHelper.pageSize > 0)
            {
                // Sorting by Name before Skip keeps pages consistent. TakeIndex rows are skipped,
                // and a pageSize of zero or less returns all matches.
                AllSolutionStatusQuery = AllSolutionStatusQuery.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }
            // The projection copies only ID and Name, so OrderItem is not part of this list.
            var AllSolutionStatus = AllSolutionStatusQuery.Select(s => new SolutionStatus
            {
                ID = s.ID,                
                Name = s.Name,
            }).OrderBy(o => o.Name).ToList();

            // The client receives the page as data and the unpaged match count as totalCount.
            return await Task.Run(() => Json(new { data = AllSolutionStatus, totalCount = TotalCount }));
        }

        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {
            var AllSolutionStatusQuery = _unitofWork.SolutionStatuses.GetAll(0, 0);

            // The combo list is ordered by OrderItem rather than by Name. It is neither filtered
            // nor paged.
            var AllSolutionStatus = _mapper.Map<List<SolutionStatus>>(AllSolutionStatusQuery.OrderBy(o => o.OrderItem));
            
            return await Task.Run(() => Json(AllSolutionStatus));
        }

        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            var SolutionStatusEntity = _unitofWork.SolutionStatuses.Get(ID);
            // Only ID and Name are copied into the returned view model.
            var SolutionStatus = new SolutionStatus
            {
                ID = SolutionStatusEntity.ID,                
                Name = SolutionStatusEntity.Name
            };
            return await Task.Run(() => Json(SolutionStatus));
        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody]SolutionStatus SolutionStatus)
        {
            // A body that fails model validation is rejected before any repository call.
            if (!ModelState.IsValid)
                return await Task.Run(() => BadRequest());

            var _SolutionStatus = _mapper.Map<SolutionStatus
                , Domain.Entities.Problem.SolutionStatus>(SolutionStatus);            

            _unitofWork.SolutionStatuses.Add(_SolutionStatus);

            // A Complete result of zero is treated as a failed save.
            if (_unitofWork.Complete(true) == 0)
                return await Task.Run(() => BadRequest());

            // The ID is read after Complete, so any key set during saving is what the client gets.
            return await Task.Run(() => Json(_SolutionStatus.ID));
        }

        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody]SolutionStatus SolutionStatus)
        {
            if (!ModelState.IsValid)
                return await Task.Run(() => BadRequest());

            var SolutionStatusEntity = _unitofWork.SolutionStatuses.Get(ID);
            // AutoMapper writes the body's values onto the entity already loaded, and Complete
            // then persists them. The route ID selects the row.
            _mapper.Map<SolutionStatus
                    , Domain.Entities.Problem.SolutionStatus>(SolutionStatus, SolutionStatusEntity);
            if (_unitofWork.Complete(true) == 0)
                return await Task.Run(() => BadRequest());

            return await Task.Run(() => Json(SolutionStatusEntity.ID));
        }


        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // A zero ID is rejected before the lookup.
            if (ID == 0)
                return await Task.Run(() => BadRequest());

            var SolutionStatusEntity = _unitofWork.SolutionStatuses.Get(ID);
            // The removal is only staged here, and Complete commits it.
            _unitofWork.SolutionStatuses.Remove(SolutionStatusEntity);

            if (_unitofWork.Complete(true) == 0)
                return await Task.Run(() => BadRequest());

            return await Task.Run(() => Ok());
        }
        
    }
}
