/*
 * Serves HTTP endpoints under api/WellType for listing, reading, creating, editing and deleting
 * well types, and for a combo list of them. Actions go through the unit of work's WellTypes
 * repository and map between view models and domain entities with AutoMapper or by hand. Changes
 * are saved with Complete(true), and a result of 0 becomes BadRequest. Lists are sorted by Name,
 * and responses are JSON results created inside Task.Run.
 */
using PMIS.APIService.HelperClass;
using PMIS.Domain.Entities.BaseTable;
using PMIS.Domain.Repository;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using AutoMapper;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PMIS.Domain.Entities.DrillBase;
namespace PMIS.APIService.Controllers.BaseTable
{
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class WellTypeController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;

        public WellTypeController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }



        [HttpGet]
        public async Task<IActionResult> Get(
            [FromHeader]HeaderHelper HeaderHelper)
        {


            var _AllWellType = _unitofWork.WellTypes.GetAll();
            // Filtering is skipped when the header is missing, empty or the literal text "null";
            // otherwise only names containing the text are kept.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                _AllWellType = _AllWellType.Where(w =>
                w.Name.Contains(HeaderHelper.filter));
            }


            // Counting happens before paging, so TotalCount is the number of matches, not the size
            // of the page.
            int TotalCount = _AllWellType.Count();

            // With pageSize 10 and TakeIndex 30, the 31st to 40th rows in Name order are taken; a
            // pageSize of 0 or less keeps all filtered rows.
            if (HeaderHelper.pageSize > 0)
            {
                _AllWellType = _AllWellType.OrderBy(o => o.Name)
                    .Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }
            // Only ID and Name are projected. The result is sorted by Name again so the unpaged
            // case is ordered too, and ToList runs the query before the JSON is built.
            var AllWellType = _AllWellType.Select(s => new PMIS.Infrastructure.ViewModels.DrillBase.WellType()
            {
                ID = s.ID,
                Name = s.Name
            }).OrderBy(o => o.Name).ToList();

            var s = await Task.Run(() =>
            {
                return Json(new { AllWellType = AllWellType, TotalCount = TotalCount });
            });
            return s;
        }


        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {

            var exp = _unitofWork.WellTypes.GetAll();
            // The combo list uses the AutoMapper mapping instead of a projection and is sorted by
            // Name.
            var AllWellType = _mapper.Map<List<PMIS.Infrastructure.ViewModels.DrillBase.WellType>>(exp.OrderBy(o => o.Name));

            var s = await Task.Run(() =>
            {
                return Json(AllWellType);
            });
            return s;
        }


        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            var o = _unitofWork.WellTypes.Get(ID);

            // The view model is built by hand with only ID and Name.
            var WellType = new PMIS.Infrastructure.ViewModels.DrillBase.WellType()
            {
                ID = o.ID,
                Name = o.Name
            };


            var s = await Task.Run(() =>
            {
                return Json(WellType);
            });
            return s;
        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody]PMIS.Infrastructure.ViewModels.DrillBase.WellType WellType)
        {
            if (!ModelState.IsValid)
            {
                var o = await Task.Run(() =>
                {
                    return BadRequest();
                });
                return o;
            }
            var _WellType = _mapper.Map<PMIS.Domain.Entities.DrillBase.WellType>(WellType);
            // Before saving, the name is prefixed with the character at code point 0x202B; only
            // Post does this, so a name sent through Put is stored exactly as mapped.
            _WellType.Name = char.ConvertFromUtf32(0x202B) + _WellType.Name;
          
            _unitofWork.WellTypes.Add(_WellType);
            if (_unitofWork.Complete(true) == 0)
            {
                var w = await Task.Run(() =>
                {
                    return BadRequest();
                });
                return w;
            }
            var s = await Task.Run(() =>
            {
                return Json(_WellType.ID);
            });
            return s;
        }

        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody]PMIS.Infrastructure.ViewModels.DrillBase.WellType WellType)
        {
            if (!ModelState.IsValid)
            {
                var o = await Task.Run(() =>
                {
                    return BadRequest();
                });
                return o;
            }
            // The row chosen by the route ID is updated in place from the body and then saved by
            // Complete.
            var _WellType = _unitofWork.WellTypes.Get(ID);
            _mapper.Map(WellType, _WellType);
            if (_unitofWork.Complete(true) == 0)
            {
                var w = await Task.Run(() =>
                {
                    return BadRequest();
                });
                return w;
            }
            var s = await Task.Run(() =>
            {
                return Json(_WellType.ID);
            });
            return s;
        }
        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // An ID of 0 is refused before the repository is touched; any other ID is loaded and
            // removed.
            if (ID == 0)
            {
                var o = await Task.Run(() =>
                {
                    return BadRequest();
                });
                return o;
            }
            var m = _unitofWork.WellTypes.Get(ID);

            _unitofWork.WellTypes.Remove(m);
            // Ok is returned only when Complete reports at least one affected row.
            if (_unitofWork.Complete(true) == 0)
            {
                var w = await Task.Run(() =>
                {
                    return BadRequest();
                });
                return w;
            }
            var s = await Task.Run(() =>
            {
                return Ok();
            });
            return s;
        }


    }
}
