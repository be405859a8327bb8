/*
 * Reads and replaces the set of reservoirs linked to one well, which is identified by its GUID,
 * under api/WellReservoir. The GET action returns the well's reservoir rows together with their
 * count and the target reservoir ID. The POST action rebuilds the link set from the selected items
 * the client sends and saves it with Complete(true), answering BadRequest when nothing is saved.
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
using System.Linq;
using System.Threading.Tasks;
using PMIS.Domain.Entities.DrillBase;

namespace PMIS.APIService.Controllers.BaseTable
{
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class WellReservoirController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;

        public WellReservoirController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        [HttpGet("GetAllWellReservoirByWellGUIDForGrid/{WellGUID}")]
        public async Task<IActionResult> GetAllWellReservoirBySolutionGUIDForGrid(Guid WellGUID,
            [FromHeader]HeaderHelper HeaderHelper)
        {
            var AllWellReservoir = _unitofWork.WellReservoirExtend.GetByWellGUID(WellGUID);

            // This takes the largest TargerReservoirID among the rows, and DefaultIfEmpty makes it
            // 0 when the well has no rows; for example, the values 0, 0 and 7 give 7.
            int TargetReservoirID = AllWellReservoir.Select(s => s.TargerReservoirID).DefaultIfEmpty().Max();

            int TotalCount = AllWellReservoir.Count();


            var s = await Task.Run(() =>
            {
                return Json(new { AllWellReservoir = AllWellReservoir, TotalCount = TotalCount,TargetReservoirID= TargetReservoirID });
            });
            return s;

        }



        [HttpPost]
        public async Task<IActionResult> Post(
            [FromBody]PMIS.Infrastructure.ViewModels.DrillBase.GeneralWellReservoir GeneralWellReservoir)
        {
            if (!ModelState.IsValid)
            {
                var o = await Task.Run(() =>
                {
                    return BadRequest();
                });
                return o;

            }
            var _Well = _unitofWork.WellExtend
                .GetByGUID(GeneralWellReservoir.WellGUID.Value );
            
            // The well's loaded collection is cleared before any new links are added, so the
            // posted selection replaces the previous one instead of adding to it.
            _Well.WellReservoirs.Clear();

            // Unselected items are skipped. Each selected item gets a fresh GUID and the well's
            // ID, and isTarget is set only when its ReservoirID equals the posted
            // TargerReservoirID.
            foreach (var item in GeneralWellReservoir.WellReservoirs.Where(w => w.isSelected == true  ))
            {
                var a = _mapper.Map<PMIS.Domain.Entities.DrillBase.WellReservoir>(item);
                a.GUID = Guid.NewGuid();
                a.WellID = _Well.ID;
                if(item.ReservoirID == GeneralWellReservoir.TargerReservoirID)
                {
                    a.isTarget = true;
                }
                _unitofWork.WellReservoirs.Add(a);
            }

            if (_unitofWork.Complete(true) == 0)
            {
                var o = await Task.Run(() =>
                {
                    return BadRequest();
                });
                return o;
            }
            var s = await Task.Run(() =>
            {
                return Ok();
            });
            return s;
        }

    }
}
