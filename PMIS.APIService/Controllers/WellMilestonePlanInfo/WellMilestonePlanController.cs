/*
 * Serves the well milestone plan of a project replan over HTTP: applying the plan, listing its
 * rows for planning, and saving edited rows. Each action calls a repository on the shared unit of
 * work. The write actions commit with Complete(AutoDetect: true) only after their repository call
 * reports success, so a rejected request never reaches the commit. Failures become 400 responses,
 * and reads return JSON.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PMIS.APIService.HelperClass;
using PMIS.Domain.Repository;
using PMIS.Infrastructure.ViewModels.Drill;

namespace PMIS.APIService.Controllers.WellMilestonePlanInfo
{
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class WellMilestonePlanController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;
        public WellMilestonePlanController(IMapper mapper,
            IUnitOfWork unitOfWork,
            IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        [HttpGet("ApplyPlan/{ProjectReplanGUID}/{WellGUID}")]
        public async Task<IActionResult> ApplyProgress(Guid ProjectReplanGUID,Guid WellGUID)
        {
            var ProjectPlan = _unitofWork.ProjectReplanExtend.GetByGUID(ProjectReplanGUID);
            // Only a replan still in draft can be applied; any other replan gets a 400 before
            // ApplyPlan runs.
            if (!ProjectPlan.isDraft)
                return await Task.Run(() => BadRequest("بازه تاریخی حفاری را بررسی کنید"));

            // ApplyPlan returns false when the plan cannot be applied; the action then returns 400
            // without calling Complete.
            bool IsOk = _unitofWork.WellMilestoneExtend.ApplyPlan(ProjectReplanGUID);

            if (!IsOk)
                return await Task.Run(() => BadRequest("بازه تاریخی حفاری را بررسی کنید"));

            // The commit is reached only after both the draft check and ApplyPlan pass.
            _unitofWork.Complete(AutoDetect: true);
            return await Task.Run(() => Ok());
        }

        [HttpGet("GetAllWellMilestonePlanByProjectReplaneGUIDForPlannig/{ProjectReplanGUID}")]
        public async Task<IActionResult> GetAllWellMilestonePlanByProjectReplaneGUIDForPlannig(Guid ProjectReplanGUID, [FromHeader] HeaderHelper HeaderHelper)
        {
            // An empty GUID returns a bodyless 200 without querying the repository.
            if (ProjectReplanGUID == Guid.Empty)
                return await Task.Run(() => Ok());


            // The rows are sorted by well and then by milestone row order.
            var planItems = _unitofWork.WellMilestonePlanExtend.GetAllWellMilestonePlanByProjectReplaneGUIDForPlannig(ProjectReplanGUID)
                .OrderBy(x => x.WellGUID).ThenBy(x => x.WellMilestoneRowOrder);

            // TotalCount is taken from the same sorted query before it is materialized, so it
            // equals the number of rows returned.
            var TotalCount = planItems.Count();
            var AllWellMilestonePlan = planItems.ToList();

            // The final sort by RowOrder is stable (LINQ to Objects), so rows with equal RowOrder
            // keep their well and milestone order.
            return await Task.Run(() => Json(new
            {
                data = AllWellMilestonePlan.OrderBy(x => x.RowOrder).ToList(),
                TotalCount = TotalCount,
            }));
        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody] WellMilestonePlanGeneral WellMilestonePlanGeneral)
        {
            if (!ModelState.IsValid)
                return await Task.Run(() => BadRequest());

            // SaveData returns an int status, and 1 means the plan is closed to changes.
            int ToReturn = _unitofWork.WellMilestonePlanExtend.SaveData(WellMilestonePlanGeneral);

            if (ToReturn == 1)
                return await Task.Run(() => BadRequest("این برنامه بسته شده است و قابل تغییر نمیباشد"));

            // If the commit writes zero rows, the save counts as failed.
            if (_unitofWork.Complete(AutoDetect: true) == 0)
                return await Task.Run(() => BadRequest());

            // On success the client receives the SaveData status, so a status of 0 with 3 rows
            // written returns JSON 0.
            return await Task.Run(() => Json(ToReturn));
        }
    }
}
