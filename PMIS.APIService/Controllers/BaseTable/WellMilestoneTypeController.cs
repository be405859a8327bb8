/*
 * Serves HTTP endpoints under api/WellMilestoneType for reading, creating, editing and deleting
 * well milestone types, plus combo lists of the types and of their groups. Each action reads or
 * changes rows through the injected unit of work and uses AutoMapper or hand-built objects to move
 * between view models and domain entities. Changes are saved with Complete(true), and a result of
 * 0 is treated as failure and answered with BadRequest. Responses are JSON results created inside
 * Task.Run.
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
    public class WellMilestoneTypeController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;

        public WellMilestoneTypeController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }



        [HttpGet]
        public async Task<IActionResult> Get(
            [FromHeader]HeaderHelper HeaderHelper)
        {


            // Grid rows come from the extended repository, and the filtering, counting and paging
            // below are applied to what it returns.
            var _AllWellMilestoneType = _unitofWork.WellMilestoneTypeExtend.GetAllForGrid();
            // The filter header is ignored when it is absent, empty or the literal text "null";
            // otherwise only rows whose Name contains it are kept, so the filter "Dr" keeps a name
            // such as "Drilling".
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                _AllWellMilestoneType = _AllWellMilestoneType.Where(w =>
                w.Name.Contains(HeaderHelper.filter));
            }


            // Counting happens after filtering but before paging, so TotalCount is the full number
            // of matches rather than the size of one page.
            int TotalCount = _AllWellMilestoneType.Count();

            // A pageSize of 0 or less returns every filtered row in RowOrder; with TakeIndex 20
            // and pageSize 10, the rows at positions 21 to 30 in RowOrder are returned.
            if (HeaderHelper.pageSize > 0)
            {
                _AllWellMilestoneType = _AllWellMilestoneType.OrderBy(o => o.RowOrder)
                    .Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }
            else
            {
                _AllWellMilestoneType = _AllWellMilestoneType.OrderBy(o => o.RowOrder);
            }


            var s = await Task.Run(() =>
            {
                return Json(new { AllWellMilestoneType = _AllWellMilestoneType, TotalCount = TotalCount });
            });
            return s;
        }


        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {

            // The combo list reads the plain repository instead of the grid one and sorts by
            // RowOrder, so options appear in the same order as the grid.
            var _AllWellMilestoneType = _mapper.Map<List<PMIS.Infrastructure.ViewModels.DrillBase.WellMilestoneType>>(_unitofWork.WellMilestoneTypes.GetAll().OrderBy(o => o.RowOrder));

            var s = await Task.Run(() =>
            {
                return Json(_AllWellMilestoneType);
            });
            return s;
        }

        [HttpGet("WellMilestoneTypeCategoryGetForCombo")]
        public async Task<IActionResult> WellMilestoneTypeCategoryGetForCombo()
        {

            var  exp = _unitofWork.WellMilestoneTypeGroups.GetAll();
            // Groups are sorted by ID, not by a row order.
            var WellMilestoneTypeGroups = _mapper.Map<List<PMIS.Infrastructure.ViewModels.DrillBase.WellMilestoneTypeGroup>>(exp.OrderBy(o => o.ID));

            var s = await Task.Run(() =>
            {
                return Json(WellMilestoneTypeGroups);
            });
            return s;
        }

        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            var o = _unitofWork.WellMilestoneTypes.Get(ID);

            // Only ID, Name and RowOrder are copied into the returned view model.
            var WellMilestoneType = new PMIS.Infrastructure.ViewModels.DrillBase.WellMilestoneType()
            {
                ID = o.ID,
                Name = o.Name,
                RowOrder = o.RowOrder,

            };


            var s = await Task.Run(() =>
            {
                return Json(WellMilestoneType);
            });
            return s;
        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody]PMIS.Infrastructure.ViewModels.DrillBase.WellMilestoneType WellMilestoneType)
        {
            if (!ModelState.IsValid)
            {
                var o = await Task.Run(() =>
                {
                    return BadRequest();
                });
                return o;
            }
            // This point is reached only with a valid body, and the new entity's ID is returned as
            // it reads after Complete has saved it.
            var _WellMilestoneType = _mapper.Map<PMIS.Domain.Entities.DrillBase.WellMilestoneType>(WellMilestoneType);
            _unitofWork.WellMilestoneTypes.Add(_WellMilestoneType);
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
                return Json(_WellMilestoneType.ID);
            });
            return s;
        }

        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody]PMIS.Infrastructure.ViewModels.DrillBase.WellMilestoneType WellMilestoneType)
        {
            if (!ModelState.IsValid)
            {
                var o = await Task.Run(() =>
                {
                    return BadRequest();
                });
                return o;
            }
            // The route ID picks the row, and the body is mapped onto that loaded entity in place,
            // so Complete saves the changed fields.
            var _WellMilestoneType = _unitofWork.WellMilestoneTypes.Get(ID);
            _mapper.Map(WellMilestoneType, _WellMilestoneType);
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
                return Json(_WellMilestoneType.ID);
            });
            return s;
        }
        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // An ID of 0 is rejected before any lookup or removal.
            if (ID == 0)
            {
                var o = await Task.Run(() =>
                {
                    return BadRequest();
                });
                return o;
            }
            var m = _unitofWork.WellMilestoneTypes.Get(ID);

            _unitofWork.WellMilestoneTypes.Remove(m);
            // Zero affected rows counts as failure and yields BadRequest instead of Ok.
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
