/*
 * Serves reservoir records, read through the unit of work, as JSON to authorized callers. One
 * endpoint returns a filtered, sorted and paged list together with the count taken before paging.
 * Another returns every reservoir ordered by name for combo boxes, mapped to view models by
 * AutoMapper.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using AutoMapper;
using PMIS.Domain.Repository;
using PMIS.APIService.HelperClass;
using Microsoft.AspNetCore.Authorization;

namespace PMIS.APIService.Controllers.BaseTable
{
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class ReservoirController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;

        public ReservoirController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        [HttpGet]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {
            var at = _unitofWork.Reservoirs.GetAll();
            // A filter that is null, empty or the literal text "null" leaves the set unfiltered;
            // otherwise names must contain the filter text.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                at = at.Where(w => w.Name.Contains(HeaderHelper.filter));
            }
            // Counted after filtering but before paging, so totalCount is the size of the whole
            // filtered set rather than of one page.
            var TotalCount = at.Count();
            if (HeaderHelper.sortColumnName == "Name")
            {
                if (HeaderHelper.sortOrder == "asc")
                {
                    at = at.OrderBy(o => o.Name);
                }
                else
                {
                    at = at.OrderByDescending(o => o.Name);
                }
            }
            if (HeaderHelper.pageSize > 0)
            {
                // Paging needs a fixed order, so when no Name sort was chosen Name ascending is
                // used; e.g. pageSize 10 and TakeIndex 20 give the 21st to 30th rows.
                at = (HeaderHelper.sortColumnName == "Name" ? at : at.OrderBy(o => o.Name)).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }
            var AllReservoir = at.Select(s => new PMIS.Infrastructure.ViewModels.DrillBase.Reservoir()
            {
                ID = s.ID,
                Name = s.Name
            }).ToList();
            return await Task.Run(() => Json(new { data = AllReservoir, totalCount = TotalCount }));
        }

        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {
            var at = _unitofWork.Reservoirs.GetAll();
            var ex = at.OrderBy(o => o.Name);
            var AllReservoir = _mapper.Map<System.Collections.Generic.List<PMIS.Infrastructure.ViewModels.DrillBase.Reservoir>>(ex);
            return await Task.Run(() => Json(AllReservoir));
        }

    }
}
