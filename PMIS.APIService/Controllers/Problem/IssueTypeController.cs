/*
 * Serves the issue type endpoints under api/IssueType: a paged, filterable list, a full list for
 * combo boxes, single reads, and create, update and delete. Each call goes through the IssueTypes
 * repository of the injected unit of work. Entities become IssueType view models either by hand or
 * through AutoMapper. The create, update and delete actions commit with Complete(true) and answer
 * 400 Bad Request when it reports zero.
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
    public class IssueTypeController : Controller
    {

        /// <summary>
        /// Unit of work that exposes the IssueTypes repository and commits staged changes through
        /// Complete.
        /// </summary>
        private readonly IUnitOfWork _unitofWork;
        /// <summary>
        /// AutoMapper instance used to map between the IssueType view model and the domain entity.
        /// </summary>
        private readonly IMapper _mapper;
       
        public IssueTypeController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        [HttpGet]        
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {
            var AllIssueTypeQuery = _unitofWork.IssueTypes.GetAll(0, 0);

            // No filter is applied when the filter header is missing, empty or the literal text
            // "null".
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                AllIssueTypeQuery = AllIssueTypeQuery.Where(w =>
                w.Name.Contains(HeaderHelper.filter));
            }
            // The count is taken after filtering but before paging, so the pager sees all matches.
            // With 45 matches and pageSize 10, totalCount is 45 and data holds 10 rows.
            int TotalCount = AllIssueTypeQuery.Count();
            if (HeaderHelper.pageSize > 0)
            {
                // Rows are sorted by Name before Skip, so each page is a stable slice. TakeIndex
                // is the number of rows skipped, and a pageSize of zero or less returns every
                // match.
                AllIssueTypeQuery = AllIssueTypeQuery.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }
            // Only ID and Name are copied into the view model.
            var AllIssueType = AllIssueTypeQuery.Select(s => new IssueType
            {
                ID = s.ID,                
                Name = s.Name,
            }).OrderBy(o => o.Name).ToList();

            return await Task.Run(() => Json(new { data = AllIssueType, totalCount = TotalCount }));
        }

        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {
            var AllIssueTypeQuery = _unitofWork.IssueTypes.GetAll(0, 0);

            // Unlike the paged list, this one is neither filtered nor paged, and AutoMapper does
            // the mapping.
            var AllIssueType = _mapper.Map<List<IssueType>>(AllIssueTypeQuery.OrderBy(o => o.Name));
            
            return await Task.Run(() => Json(AllIssueType));
        }

        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            var IssueTypeEntity = _unitofWork.IssueTypes.Get(ID);
            // Only ID and Name are copied from the loaded entity.
            var IssueType = new IssueType
            {
                ID = IssueTypeEntity.ID,                
                Name = IssueTypeEntity.Name
            };
            return await Task.Run(() => Json(IssueType));
        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody]IssueType IssueType)
        {
            // An invalid body is rejected before the repository is touched.
            if (!ModelState.IsValid)
                return await Task.Run(() => BadRequest());

            var _IssueType = _mapper.Map<IssueType
                , Domain.Entities.Problem.IssueType>(IssueType);            

            _unitofWork.IssueTypes.Add(_IssueType);

            // Complete returns a count, and zero is taken to mean nothing was saved.
            if (_unitofWork.Complete(true) == 0)
                return await Task.Run(() => BadRequest());

            // The ID is read after Complete, so any key assigned while saving is what the client
            // receives.
            return await Task.Run(() => Json(_IssueType.ID));
        }

        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody]IssueType IssueType)
        {
            if (!ModelState.IsValid)
                return await Task.Run(() => BadRequest());

            var IssueTypeEntity = _unitofWork.IssueTypes.Get(ID);
            // Mapping into the loaded entity changes it in place, so the following Complete saves
            // those changes. The route ID chooses which row is updated.
            _mapper.Map<IssueType
                    , Domain.Entities.Problem.IssueType>(IssueType, IssueTypeEntity);
            if (_unitofWork.Complete(true) == 0)
                return await Task.Run(() => BadRequest());

            return await Task.Run(() => Json(IssueTypeEntity.ID));
        }


        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // An ID of zero is refused before any lookup is made.
            if (ID == 0)
                return await Task.Run(() => BadRequest());

            var IssueTypeEntity = _unitofWork.IssueTypes.Get(ID);
            // Remove only stages the deletion, and Complete commits it.
            _unitofWork.IssueTypes.Remove(IssueTypeEntity);

            if (_unitofWork.Complete(true) == 0)
                return await Task.Run(() => BadRequest());

            return await Task.Run(() => Ok());
        }
        
    }
}
