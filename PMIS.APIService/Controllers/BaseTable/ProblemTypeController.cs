/*
 * Exposes create, read, update and delete endpoints for problem-type records, moving data between
 * the ProblemType view model and the domain entity of the same name through AutoMapper and the
 * shared unit of work. The list action reads its filter and paging settings from request headers
 * and returns one page plus the full match count. The combo action returns every record ordered by
 * name. The write actions stage changes on the repository and then call Complete, whose zero
 * result is answered with 400. Every result is wrapped in Task.Run before being returned.
 */
using System.Linq;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PMIS.Infrastructure.ViewModels.BaseTable;
using PMIS.Domain.Repository;
using AutoMapper;
using PMIS.Domain.Entities;
using System.Threading.Tasks;
using PMIS.APIService.HelperClass;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using HeaderHelper = PMIS.APIService.HelperClass.HeaderHelper;

namespace PMIS.APIService.Controllers.BaseTable
{
    /// <summary>
    /// Every action needs an authenticated caller, and cross-origin calls are checked against the
    /// PMISPolicy CORS policy; routes sit under api/ProblemType.
    /// </summary>
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class ProblemTypeController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;

        public ProblemTypeController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }


        [HttpGet]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {
            var listOfStudents = _unitofWork.ProblemTypes.GetAll();

            // The filter is applied only when the header is present and non-empty, and the literal
            // text "null" counts as no filter.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                listOfStudents = listOfStudents.Where(w => w.Name.Contains(HeaderHelper.filter));
            }

            // The count is taken after filtering but before paging, so totalCount is the whole
            // match count: with 35 matches and pageSize 10 the response holds 10 rows and
            // totalCount 35.
            var TotalCount = listOfStudents.Count();

            // A pageSize of zero or less returns every match; otherwise TakeIndex is the number of
            // rows skipped, so TakeIndex 20 with pageSize 10 yields rows 21 to 30 in name order.
            if (HeaderHelper.pageSize>0)
            {
                listOfStudents = listOfStudents.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }

            // The unqualified ProblemType here is the view model, so only ID, Name and
            // ProblemTypeDisabled reach the client.
            var AllProblemType = listOfStudents.OrderBy(o => o.Name).Select(s => new ProblemType()
            {
                ID = s.ID,
                Name = s.Name,
                ProblemTypeDisabled = s.ProblemTypeDisabled,
            })
            .OrderBy(o => o.Name).ToList();

            
            var ff = await Task.Run(() => Json(new
            {
                data = AllProblemType,
                totalCount = TotalCount
            }));
            return ff;


        }

        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {
            var listOfData = _unitofWork.ProblemTypes.GetAll();

            // Unlike the list action, this ignores headers and maps every record, unfiltered and
            // unpaged.
            var AllProblemType = _mapper.Map<List<ProblemType>>(listOfData.OrderBy(o => o.Name));

            var er = await Task.Run(() => Json(AllProblemType));
            return er;

        }

        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            var ProblemTypesFromRepo = _unitofWork.ProblemTypes.Get(ID);
            var ProblemType = new ProblemType()
            {
                ID = ProblemTypesFromRepo.ID,
                Name = ProblemTypesFromRepo.Name,
                ProblemTypeDisabled = ProblemTypesFromRepo.ProblemTypeDisabled,
            };
           
            var fff = await Task.Run(() => Json(ProblemType));
            return fff;
        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody] ProblemType ProblemType)
        {

            if (!ModelState.IsValid)
            {
                var gg = await Task.Run(() => BadRequest());
                return gg;
            }
            // The body is mapped onto a new domain entity, and its ID is returned only after
            // Complete reports saved changes.
            var _ProblemType = _mapper.Map<PMIS.Domain.Entities.BaseTable.ProblemType>(ProblemType);

            _unitofWork.ProblemTypes.Add(_ProblemType);

            // A zero result from Complete counts as nothing saved, and the client gets 400 with no
            // body.
            if (_unitofWork.Complete()==0)
            {
                var hgg = await Task.Run(() => BadRequest());
                return hgg;
            }

            var h = await Task.Run(() => Json(_ProblemType.ID));
            return h;

        }

        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody] ProblemType ProblemType)
        {
            if (!ModelState.IsValid)
            {
                var sds = await Task.Run(()=> BadRequest());
                return sds;

            }

            var _ProblemType =
                _unitofWork.ProblemTypes.Get(ID);
            // The incoming values are copied onto the loaded entity in place, so Complete updates
            // the existing record instead of adding one.
            _mapper.Map(ProblemType, _ProblemType);

            if (_unitofWork.Complete() == 0)
            {
                var asas = await Task.Run(() => BadRequest());
                return asas;
            }

            var as1 = await Task.Run(() => Json(_ProblemType.ID));
            return as1;

        }

        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // An ID of 0 is rejected before any lookup.
            if (ID == 0)
            {
                var wwww = await Task.Run(() => BadRequest());
                return wwww;
            }

            var ProblemTypesFromRepo = _unitofWork.ProblemTypes.Get(ID);
            // The removal is only staged; it takes effect when Complete runs.
            _unitofWork.ProblemTypes.Remove(ProblemTypesFromRepo);

            if (_unitofWork.Complete() == 0)
            {
                var kk = await Task.Run(()=> BadRequest());
                return kk;
            }

            var fgg2 = await Task.Run (()=> Ok());
            return fgg2;
        }

    }
}
