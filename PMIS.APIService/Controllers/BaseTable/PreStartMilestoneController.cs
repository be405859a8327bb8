/*
 * Serves authorized, CORS-enabled HTTP endpoints that list, page, look up, create, edit and delete
 * pre-start milestone rows through the shared unit of work. Reads take a repository query,
 * optionally filter and page it, and project the entities into view models returned as JSON.
 * Writes change the repository and then call Complete(true), treating zero affected rows as a
 * failed request. AutoMapper converts between the view model and the BaseTable entity in both
 * directions.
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
    public class PreStartMilestoneController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;


        public PreStartMilestoneController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {

            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        [HttpGet()]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {
            // The filter text comes from a request header. The literal string "null" counts as no
            // filter, the same as a missing or empty value, so the client still gets every row.
            var preStartMilestones = _unitofWork.PreStartMilestones.GetAll();
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                preStartMilestones = preStartMilestones.Where(w => w.Name.Contains(HeaderHelper.filter));
            }
            // The count is taken after filtering but before paging, so it reports all matches. For
            // example, with 25 matches, pageSize 10 and TakeIndex 20, the response holds 5 rows
            // and TotalCount 25.
            int TotalCount = preStartMilestones.Count();
            // A pageSize of zero or less turns paging off and returns every matching row.
            // TakeIndex goes to Skip, so it is a row offset, not a page number.
            if (HeaderHelper.pageSize > 0)
            {
                preStartMilestones = preStartMilestones.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex)
                        .Take(HeaderHelper.pageSize);
            }
            var __PreStartMilestone = preStartMilestones.Select(s => new PreStartMilestone
            { ID = s.ID, Name = s.Name,PreStartMilestoneDisabled = s.PreStartMilestoneDisabled });

            var AllPreStartMilestone = __PreStartMilestone.OrderBy(o => o.Name).ToList();
            // The query has already run synchronously; Task.Run only wraps the JSON result to fit
            // the async signature.
            return await Task.Run(() => Json(new { PreStartMilestone = AllPreStartMilestone, TotalCount }));

        }

        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {
            var preStartMilestonesQuery = _unitofWork.PreStartMilestones.GetAll();
            // Unlike Get, this returns every row with no filter or paging, mapped by AutoMapper
            // rather than by a hand-written projection.
            var AllPreStartMilestone =_mapper.Map<List<PreStartMilestone>>(preStartMilestonesQuery.OrderBy(o => o.Name));
            return await Task.Run(() => Json(AllPreStartMilestone));

        }


        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            PMIS.Domain.Entities.BaseTable.PreStartMilestone _PreStartMilestone =_unitofWork.PreStartMilestones.Get(ID);
            var PreStartMilestone = new PreStartMilestone { ID = _PreStartMilestone.ID, Name = _PreStartMilestone.Name,PreStartMilestoneDisabled = _PreStartMilestone.PreStartMilestoneDisabled };
            return await Task.Run(() => Json(PreStartMilestone));
        }

        [HttpPost()]
        public async Task<IActionResult> Post([FromBody]PreStartMilestone PreStartMilestone)
        {
            if (!ModelState.IsValid)
            {
                return await Task.Run(() => BadRequest());
            }
            var _PreStartMilestone = _mapper.Map<PMIS.Domain.Entities.BaseTable.PreStartMilestone>(PreStartMilestone);
            // The stored name gets a fixed Unicode control character in front of it. Put does not
            // add this character, so names written through Put are saved without it.
            _PreStartMilestone.Name = "\u202B" + _PreStartMilestone.Name;
            _unitofWork.PreStartMilestones.Add(_PreStartMilestone);

            // A zero result from Complete means nothing was saved, and the request is answered
            // with BadRequest.
            if (_unitofWork.Complete(true) == 0)
            {
                return await Task.Run(() => BadRequest());
            }
            // The ID is read after Complete, so a key assigned during the save is the one
            // returned.
            return await Task.Run(() => Json(_PreStartMilestone.ID));
        }

        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody] PreStartMilestone PreStartMilestone)
        {
            if (!ModelState.IsValid)
            {
                return await Task.Run(() => BadRequest());
            }
            var _PreStartMilestone =_unitofWork.PreStartMilestones.Get(ID);
            // The request fields are copied onto the entity just loaded for the route ID, so
            // Complete saves them to that row.
            _mapper.Map(PreStartMilestone, _PreStartMilestone);

            if (_unitofWork.Complete(true) == 0)
            {
                return await Task.Run(() => BadRequest());
            }

            return await Task.Run(() => Json(_PreStartMilestone.ID));
        }


        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // An ID of 0 is refused before any lookup or removal takes place.
            if (ID == 0)
                return await Task.Run(() => BadRequest());

            var _PreStartMilestone =_unitofWork.PreStartMilestones.Get(ID);
            _unitofWork.PreStartMilestones.Remove(_PreStartMilestone);

            if (_unitofWork.Complete(true) == 0)
            {
                return await Task.Run(() => BadRequest());
            }

            return await Task.Run(() => Ok());
        }
    }
}
