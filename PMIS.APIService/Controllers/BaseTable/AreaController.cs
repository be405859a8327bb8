/*
 * Serves list, lookup, create, update and delete endpoints for Area records, all requiring an
 * authenticated caller. Every action goes through the injected unit of work: reads query its Areas
 * repository, and writes stage a change there and then call Complete(true), treating a result of 0
 * as a failed save. Rows leave the controller as the Area view model, built either by hand or
 * through AutoMapper, and the paged list returns its rows together with a total count.
 */
using AutoMapper;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PMIS.APIService.HelperClass;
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
    public class AreaController : Controller
    {

        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;
        private readonly IHttpContextAccessor _httpContextAccessor;

        public AreaController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
            _httpContextAccessor = httpContextAccessor;
        }


        [HttpGet]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {
            var token = _httpContextAccessor.HttpContext.Request.Headers.Where(x => x.Key == "Authorization").FirstOrDefault().Value;

            IQueryable<PMIS.Domain.Entities.BaseTable.Area> Areas = _unitofWork.Areas.GetAll(0, 0);
            // Null, empty and the literal text "null" all mean no filter, because the header may
            // carry the word "null".
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                Areas = Areas.Where(w => w.Name.Contains(HeaderHelper.filter));
            }
            // The count is taken after filtering but before paging, so it reports every match. For
            // example, 45 matching names with pageSize 10 give TotalCount 45 and at most 10 rows.
            int TotalCount = Areas.Count();
            // A pageSize of 0 or less skips paging and returns all matches; when paging, the sort
            // by Name must come before Skip and Take so that pages are stable.
            if (HeaderHelper.pageSize > 0)
            {
                Areas = Areas.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }
            List<Area> AllArea = Areas.Select(s => new Area()
            {
                ID = s.ID,
                Name = s.Name,
                AreaDisabled = s.AreaDisabled
                
            }).OrderBy(o => o.Name).ToList();
            return await Task.Run(() => Json(new JSonResultAjax<List<Area>, int>(AllArea, TotalCount)));
        }

        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {
            var AreaItems = _unitofWork.Areas.GetAll(0, 0);
            // The combo list ignores the filter and paging headers and maps every Area through
            // AutoMapper.
            List<Area> AllArea = _mapper.Map<List<Area>>(AreaItems.OrderBy(o => o.Name));
            return await Task.Run(() => Json(AllArea));
        }

        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            PMIS.Domain.Entities.BaseTable.Area o = _unitofWork.Areas.Get(ID);
            Area Area = new Area()
            {
                ID = o.ID,
                Name = o.Name,
                AreaDisabled = o.AreaDisabled
               
            };
            return await Task.Run(() => Json(Area));

        }

        [HttpPost()]
        public async Task<IActionResult> Post([FromBody] Area Area)
        {
            if (!ModelState.IsValid)
            {
                return await Task.Run(() => BadRequest());
            }
            // Stored names get the U+202B character in front. Only Post adds it, so names set
            // through Put are saved as the client sent them.
            PMIS.Domain.Entities.BaseTable.Area _Area = _mapper.Map<PMIS.Domain.Entities.BaseTable.Area>(Area);
            _Area.Name = "\u202B" + _Area.Name;
            _unitofWork.Areas.Add(_Area);
            // The ID is read after Complete so that it holds the saved row's key.
            if (_unitofWork.Complete(true) == 0) { return await Task.Run(() => BadRequest()); }
            return await Task.Run(() => Json(_Area.ID));

        }


        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody] Area Area)
        {
            if (!ModelState.IsValid)
            {
                return await Task.Run(() => BadRequest());
            }
            var _Area = _unitofWork.Areas.Get(ID);
            // Map(source, destination) copies the incoming values onto the loaded entity, and
            // Complete then writes those changes.
            _mapper.Map(Area, _Area);

            if (_unitofWork.Complete(true) == 0) { return await Task.Run(() => BadRequest()); }
            return await Task.Run(() => Json(_Area.ID));

        }
        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // An ID of 0 is rejected before any lookup or removal is tried.
            if (ID == 0)
            {
                return await Task.Run(() => BadRequest());
            }
            var _Area = _unitofWork.Areas.Get(ID);
            _unitofWork.Areas.Remove(_Area);
            if (_unitofWork.Complete(true) == 0) { return await Task.Run(() => BadRequest()); }
            return await Task.Run(() => Ok());
        }
    }
}
