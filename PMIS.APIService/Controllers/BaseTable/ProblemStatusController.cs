/*
 * Serves authorized, CORS-enabled HTTP endpoints that list, page, look up, create, edit and delete
 * problem status rows through the shared unit of work. List reads filter by name, count, page and
 * then project into view models. Writes succeed only when Complete(true) reports at least one
 * affected row. Unlike the pre-start milestone create, Post here stores the name exactly as it
 * arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using AutoMapper;
using PMIS.APIService.HelperClass;
using PMIS.Domain.Entities;
using PMIS.Domain.Repository;
using PMIS.Infrastructure.ViewModels.BaseTable;
using Microsoft.AspNetCore.Authorization;

namespace PMIS.APIService.Controllers.BaseTable
{
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class ProblemStatusController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;


        public ProblemStatusController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {

            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        [HttpGet()]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {
            // The query is built lazily: the Where, Count, Skip and Take below are composed on it
            // before any rows are materialized.
            var problemStatuss = _unitofWork.ProblemStatuss.GetAll();
            // An empty header value or the literal text "null" leaves the query unfiltered. Any
            // other value keeps only names containing that text.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                problemStatuss = problemStatuss.Where(w => w.Name.Contains(HeaderHelper.filter));
            }
            // The total is taken before Skip and Take, so the client can size its pager. For
            // example, 7 matches with pageSize 5 and TakeIndex 5 return 2 rows and TotalCount 7.
            int TotalCount = problemStatuss.Count();
            if (HeaderHelper.pageSize > 0)
            {
                // Sorting by Name before Skip and Take gives each page a stable slice.
                problemStatuss = problemStatuss.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex)
                        .Take(HeaderHelper.pageSize);
            }
            var __ProblemStatus = problemStatuss.Select(s => new ProblemStatus
            { ID = s.ID, Name = s.Name,ProblemStatusDisabled = s.ProblemStatusDisabled });

            // This sorts the rows again after projection, and ToList is the step that actually
            // runs the query.
            var AllProblemStatus = __ProblemStatus.OrderBy(o => o.Name).ToList();
            return await Task.Run(() => Json(new { ProblemStatus = AllProblemStatus, TotalCount }));

        }

        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {
            var problemStatussQuery = _unitofWork.ProblemStatuss.GetAll();
            // Returns every row sorted by name, with no filter or paging, for filling a selection
            // list.
            var AllProblemStatus =_mapper.Map<List<ProblemStatus>>(problemStatussQuery.OrderBy(o => o.Name));
            return await Task.Run(() => Json(AllProblemStatus));

        }


        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            PMIS.Domain.Entities.BaseTable.ProblemStatus _ProblemStatus =_unitofWork.ProblemStatuss.Get(ID);
            var ProblemStatus = new ProblemStatus { ID = _ProblemStatus.ID, Name = _ProblemStatus.Name,ProblemStatusDisabled = _ProblemStatus.ProblemStatusDisabled };
            return await Task.Run(() => Json(ProblemStatus));
        }

        [HttpPost()]
        public async Task<IActionResult> Post([FromBody]ProblemStatus ProblemStatus)
        {
            if (!ModelState.IsValid)
            {
                return await Task.Run(() => BadRequest());
            }
            var _ProblemStatus = _mapper.Map<PMIS.Domain.Entities.BaseTable.ProblemStatus>(ProblemStatus);
            _unitofWork.ProblemStatuss.Add(_ProblemStatus);

            // Zero affected rows is reported as BadRequest instead of returning an ID.
            if (_unitofWork.Complete(true) == 0)
            {
                return await Task.Run(() => BadRequest());
            }
            return await Task.Run(() => Json(_ProblemStatus.ID));
        }

        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody] ProblemStatus ProblemStatus)
        {
            if (!ModelState.IsValid)
            {
                return await Task.Run(() => BadRequest());
            }
            var _ProblemStatus =_unitofWork.ProblemStatuss.Get(ID);
            // AutoMapper writes the body's values into the entity loaded for the route ID, and the
            // following Complete persists them.
            _mapper.Map(ProblemStatus, _ProblemStatus);

            if (_unitofWork.Complete(true) == 0)
            {
                return await Task.Run(() => BadRequest());
            }

            return await Task.Run(() => Json(_ProblemStatus.ID));
        }


        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // An ID of 0 is rejected up front, without touching the repository.
            if (ID == 0)
                return await Task.Run(() => BadRequest());

            var _ProblemStatus =_unitofWork.ProblemStatuss.Get(ID);
            _unitofWork.ProblemStatuss.Remove(_ProblemStatus);

            if (_unitofWork.Complete(true) == 0)
            {
                return await Task.Run(() => BadRequest());
            }

            return await Task.Run(() => Ok());
        }
    }
}
