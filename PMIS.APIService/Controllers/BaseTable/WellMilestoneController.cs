/*
 * Serves authorized endpoints for the milestones of a well: a list by well, a single lookup, a
 * bulk replace of the well's milestone types, a full update and delete. The bulk POST gets a well
 * GUID and a list of milestone types with flags, removes the well's rows for types used in neither
 * plan nor progress, and re-adds those of them marked selected. Types used in plan or progress are
 * left as they are. Writes go through the injected unit of work, and a zero result from
 * Complete(true) becomes a 400 response.
 */
using AutoMapper;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Primitives;
using PMIS.APIService.HelperClass;
using PMIS.APIService.HelperClass.xls;
using PMIS.Domain.Repository;
using PMIS.Infrastructure;
using PMIS.Infrastructure.ViewModels.DrillBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;
using WellMilestone = PMIS.Domain.Entities.DrillBase.WellMilestone;

namespace PMIS.APIService.Controllers.BaseTable
{
    [Microsoft.AspNetCore.Authorization.Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class WellMilestoneController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;
        public WellMilestoneController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }
        [HttpGet("GetAllWellMilestoneByWellGUIDForGrid/{WellGUID}")]
        public async Task<IActionResult> GetAllWellMilestoneBySolutionGUIDForGrid(Guid WellGUID, [FromHeader] HeaderHelper HeaderHelper)
        {
            
            // No paging is applied, so total_count always equals the number of rows returned.
            var AllWellMilestone = _unitofWork.WellMilestoneExtend.GetByWellGUID(WellGUID);
            var TotalCount = AllWellMilestone.Count();


            var s = await Task.Run(() => Json(new { data = AllWellMilestone, total_count = TotalCount }));
            return s;
        }

        [HttpGet("{GUID}")]
        public async Task<IActionResult> Get(Guid GUID)
        {
            var WellMilestone = _unitofWork.WellMilestoneExtend.GetByGUID(GUID);
            // Returns only GUID and WellMilestoneTypeID.
            var ddlWellMilestone = new PMIS.Infrastructure.ViewModels.DrillBase.WellMilestone()
            {
                GUID = WellMilestone.GUID,
                WellMilestoneTypeID=WellMilestone.WellMilestoneTypeID
            };
            var s = await Task.Run(() => Json(ddlWellMilestone));
            return s;
        }



        
        [HttpPost]
        public async Task<IActionResult> Post([FromBody] GeneralWellMilestone GeneralWellMilestone)
        {
            if (!ModelState.IsValid)
            {
                var s = await Task.Run(() => this.BadRequest());
                return s;
            }
            // WellGUID is cast from a nullable, so a missing well GUID throws before any change.
            var Well = _unitofWork.WellExtend.GetByGUID((Guid)GeneralWellMilestone.WellGUID);
            // Every type not used in plan or progress is marked for removal, whether selected or
            // not.
            var WellMilestoneTypeIDToDelete = GeneralWellMilestone.WellMilestones.Where(w => !w.UsedInPlan && !w.UsedInProgress).Select(s => s.WellMilestoneTypeID).ToList();
            // The subset of those removable types that are also selected is re-added as new rows.
            // Example: A selected, B unselected, C used in plan: A and B are removed, A is
            // re-added, and C is untouched.
            var WellMilestoneTypeIDToAddAndUpdate = GeneralWellMilestone.WellMilestones.Where(w => !w.UsedInPlan && !w.UsedInProgress&&w.isSelected).Select(s => s.WellMilestoneTypeID).ToList();
            // Only this well's rows whose type is in the removal list are deleted.
            var WellMilestonesToDelete = _unitofWork.WellMilestones.GetAll().Where(w => w.WellID == Well.ID && WellMilestoneTypeIDToDelete.Contains(w.WellMilestoneTypeID)).ToList();
            _unitofWork.WellMilestones.RemoveRange(WellMilestonesToDelete);
            // Each re-added type gets a fresh GUID, so milestone GUIDs change on every save.
            foreach (var s in WellMilestoneTypeIDToAddAndUpdate)
            {
                var WellMilestone = new PMIS.Domain.Entities.DrillBase.WellMilestone();
                WellMilestone.GUID = Guid.NewGuid();
                WellMilestone.WellID = Well.ID;
                WellMilestone.WellMilestoneTypeID = s;
                _unitofWork.WellMilestones.Add(WellMilestone);

            }
            // Removals and additions are committed together in one Complete(true) call.
            if (_unitofWork.Complete(true) == 0)
            {
                var x = await Task.Run(() => this.BadRequest());
                return x;
            }

            var s1 = await Task.Run(() => this.Ok());
            return s1;
        }

        [HttpPut("{GUID}")]
        public async Task<IActionResult> Post(Guid GUID, [FromBody] PMIS.Infrastructure.ViewModels.DrillBase.WellMilestone WellMilestone)
        {
            if (!ModelState.IsValid)
            {
                var s = await Task.Run(() => this.BadRequest());
                return s;
            }
            var Well = _unitofWork.WellExtend.GetByGUID(WellMilestone.WellGUID);

            var _WellMilestone = _unitofWork.WellMilestoneExtend.GetByGUID(GUID);
            // The stored GUID is restored after mapping, and WellID is reset from the body's
            // WellGUID.
            var gud = _WellMilestone.GUID;
            _mapper.Map(WellMilestone, _WellMilestone);
            _WellMilestone.GUID = gud;
            _WellMilestone.WellID = Well.ID;

            if (_unitofWork.Complete(true) == 0)
            {
                var x = await Task.Run(() => this.BadRequest());
                return x;
            }

            var s1 = await Task.Run(() => Json(_WellMilestone.ID));
            return s1;
        }

        [HttpDelete("{GUID}")]
        public async Task<IActionResult> Delete(Guid GUID)
        {
            // Unlike hole deletion, there is no approval or usage check; any milestone found is
            // removed.
            var WellMilestone = _unitofWork.WellMilestoneExtend.GetByGUID(GUID);

            _unitofWork.WellMilestones.Remove(WellMilestone);
            if (_unitofWork.Complete(true) == 0)
            {
                var x = await Task.Run(() => this.BadRequest());
                return x;
            }
            var s1 = await Task.Run(() => this.Ok());
            return s1;
        }

    }
}
