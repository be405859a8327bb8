/*
 * Serves the well endpoints under api/Well to authenticated callers, scoped by project GUID. Read
 * actions take rows from the unit of work's WellExtend queries. Grid actions also filter and page
 * those rows from request headers before returning JSON. Write actions map the incoming Well view
 * model onto the domain entity with AutoMapper and turn the work package GUID into its numeric ID.
 * They then commit with Complete(true) and treat a zero result as failure. Delete is refused
 * unless the signed-in user's type ID is 1.
 */
using AutoMapper;
using PMIS.Domain.Repository;
using Microsoft.AspNetCore.Http;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using System;
using PMIS.APIService.HelperClass;
using PMIS.Infrastructure.ViewModels.DrillBase;
using PMIS.Infrastructure.ViewModels.ProjectInfo;

namespace PMIS.APIService.Controllers.Drill
{
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class WellController : Controller
    {
        /// <summary>
        /// Supplies every repository query and the Complete commit that the write actions check.
        /// </summary>
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;
        public WellController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        [HttpGet("GetAllWellByProjectGUIDForGrid/{ProjectGUID}")]
        public async Task<IActionResult> Get(Guid ProjectGUID, [FromHeader] HeaderHelper HeaderHelper)
        {
            var _AllWell = _unitofWork.WellExtend.GetAll(ProjectGUID).AsQueryable();
            // The filter is ignored when it is null, empty or the literal text "null". Otherwise
            // wells are kept only if their Name contains it.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                _AllWell = _AllWell.Where(w => w.Name.Contains(HeaderHelper.filter));
            }
            // The count is taken after filtering but before paging, so the grid learns the full
            // match count. For example, with 25 matches, pageSize 10 and TakeIndex 20, data holds
            // 5 rows and dataTotalCount is 25.
            int TotalCount = _AllWell.Count();
            // A pageSize of zero or less returns every matching well, without the Name ordering.
            if (HeaderHelper.pageSize > 0)
            {
                // TakeIndex is a row offset passed straight to Skip. Ordering by Name first keeps
                // consecutive pages from overlapping.
                _AllWell = _AllWell.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }
            // The JSON always has the shape { data, dataTotalCount }, whether paged or not.
            var s = await Task.Run(() => Json(new { data = _AllWell.ToList(), dataTotalCount = TotalCount }));
            return s;
        }
        /// <summary>
        /// Filters and pages exactly like the project grid, but rows come from the planning query,
        /// which also takes the replan GUID.
        /// </summary>
        [HttpGet("GetAllWellByProjectGUIDForPlannigGrid/{ProjectGUID}/{ProjectReplaneGUID}")]
        public async Task<IActionResult> GetAllWellByProjectGUIDForPlannigGrid(Guid ProjectGUID, Guid ProjectReplaneGUID, [FromHeader] HeaderHelper HeaderHelper)
        {
            var _AllWell = _unitofWork.WellExtend.GetAllForPlanning(ProjectGUID, ProjectReplaneGUID).AsQueryable();
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                _AllWell = _AllWell.Where(w => w.Name.Contains(HeaderHelper.filter));
            }
            int TotalCount = _AllWell.Count();
            if (HeaderHelper.pageSize > 0)
            {
                _AllWell = _AllWell.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }
            var s = await Task.Run(() => Json(new { data = _AllWell.ToList(), dataTotalCount = TotalCount }));
            return s;
        }
        /// <summary>
        /// The combo endpoints return whole lists with no filter, paging or count.
        /// </summary>
        [HttpGet("GetAllWellByProjectGUIDForCombo/{ProjectGUID}")]
        public async Task<IActionResult> GetAllWellByProjectGUIDForCombo(Guid ProjectGUID)
        {
           var _AllWell = _unitofWork.WellExtend.GetAllForCombo(ProjectGUID);
            var s = await Task.Run(() => Json(_AllWell.ToList()));
            return s;
        }
        [HttpGet("GetAllWellExistPlanByProjectGUIDForCombo/{ProjectGUID}")]
        public async Task<IActionResult> GetAllWellExistPlanByProjectGUIDForCombo(Guid ProjectGUID)
        {
            var _AllWell = _unitofWork.WellExtend.GetAllWellExistPlanForCombo(ProjectGUID);
            var s = await Task.Run(() => Json(_AllWell.ToList()));
            return s;
        }
        [HttpGet("GetAllHaveMilestoneWellByProjectGUIDForCombo/{ProjectGUID}/{ProjectReplanGUID}")]
        public async Task<IActionResult> GetAllHaveMilestoneWellByProjectGUIDForCombo(Guid ProjectGUID, Guid ProjectReplanGUID)
        {
            var _AllWell = _unitofWork.WellExtend.GetAllHaveMilestoneWellByProjectGUIDForCombo(ProjectGUID, ProjectReplanGUID);
            var s = await Task.Run(() => Json(_AllWell.ToList()));
            return s;
        }
        [HttpGet("GetAllStartedWellByProjectGUIDForCombo/{ProjectGUID}")]
        public async Task<IActionResult> GetAllStartedWellByProjectGUIDForCombo(Guid ProjectGUID)
        {
            var _AllWell = _unitofWork.WellExtend.GetAllStartedForCombo(ProjectGUID);
            var s = await Task.Run(() => Json(_AllWell.ToList()));
            return s;
        }
        [HttpGet("{GUID}")]
        public async Task<IActionResult> Get(Guid GUID)
        {
            // Expects the well to exist and to have a loaded WorkPackage with a non-null GUID,
            // because each is dereferenced below.
            var _WellDomain = _unitofWork.WellExtend.GetByGUID(GUID);
            var _WorkPackageDomain = _WellDomain.WorkPackage;
            var _Well = _mapper.Map<Well>(_WellDomain);
            // WorkPackageGUID is set from the related work package after mapping, so it overrides
            // whatever the mapper put there.
            _Well.WorkPackageGUID = _WorkPackageDomain.GUID.Value;

            var s = await Task.Run(() => Json(_Well));
            return s;
        }
        [HttpGet("GetWorkPackageByWellGUID/{GUID}")]
        public async Task<IActionResult> GetWorkPackageByWellGUID(Guid GUID)
        {
            var _WellDomain = _unitofWork.WellExtend.GetByGUID(GUID);
            var _WorkPackageDomain = _WellDomain.WorkPackage;
            // Returns the well's work package, mapped to its view model, rather than the well
            // itself.
            var _WorkPackage = _mapper.Map<WorkPackage>(_WellDomain.WorkPackage);

            var s = await Task.Run(() => Json(_WorkPackage));
            return s;
        }
        [HttpPost]
        public async Task<IActionResult> Post([FromBody] Well Well)
        {
            // An invalid body yields a 400 with no message.
            if (!ModelState.IsValid)
            {
                var s0 = await Task.Run(() => BadRequest());
                return s0;
            }
            // The client identifies the work package by GUID, but the entity stores its numeric
            // ID, so the work package is looked up first.
            var _WorkPackageDomain = _unitofWork.WorkPackageExtend.GetByGUID(Well.WorkPackageGUID);
            var _Well = _mapper.Map<PMIS.Domain.Entities.DrillBase.Well>(Well);
            // A fresh GUID is always assigned here, replacing any GUID the body carried.
            _Well.GUID = Guid.NewGuid();
            _Well.WorkPackageID = _WorkPackageDomain.ID;
            _unitofWork.Wells.Add(_Well);
            // Complete(true) returning 0 is read as nothing saved, and the action answers 400 with
            // a fixed message.
            if (_unitofWork.Complete(true) == 0)
            {
                var s1 = await Task.Run(() => BadRequest("خطای سیستم ای در افزودن چاه"));
                return s1;
            }
            // Responds with the well's ID as read after the commit.
            var s = await Task.Run(() => Json(_Well.ID));
            return s;
        }

        [HttpPut("{GUID}")]
        public async Task<IActionResult> Put(Guid GUID, [FromBody] Well Well)
        {
            if (!ModelState.IsValid)
            {
                var s0 = await Task.Run(() => BadRequest());
                return s0;
            }
            var _WorkPackageDomain = _unitofWork.WorkPackageExtend.GetByGUID(Well.WorkPackageGUID);
            var _WellDomain = _unitofWork.WellExtend.GetByGUID(GUID);
            // The stored GUID is kept before mapping and restored afterwards, so a GUID in the
            // body cannot change which well this is.
            Guid WellGUID = _WellDomain.GUID;
            _mapper.Map(Well, _WellDomain);
            _WellDomain.GUID = WellGUID;
            // The work package link is reset from the GUID in the body on every update.
            _WellDomain.WorkPackageID = _WorkPackageDomain.ID;
            if (_unitofWork.Complete(true) == 0)
            {
                var s1 = await Task.Run(() => BadRequest("خطای سیستم ای در بروزرسانی چاه"));
                return s1;
            }
             var s = await Task.Run(() => Ok());
            return s;
        }

        [HttpDelete("{GUID}/{UserGUID}")]
        public async Task<IActionResult> Delete(Guid GUID, Guid UserGUID)
        {
            // The check uses the signed-in user's GUID from HttpContext.User, and only UserTypeID
            // 1 may delete.
            if (_unitofWork.UserExtend.GetByGUID(HttpContext.User.GetUserGUID()).UserTypeID != 1)
            {
                var _BadRequestObjectResult = await Task.Run(() => BadRequest("تنها مدیرسیستم مجاز به حذف چاه میباشد"));
                return _BadRequestObjectResult;
            }
            var _Well = _unitofWork.WellExtend.GetByGUID(GUID);
            _unitofWork.Wells.Remove(_Well);
            // A commit that affects no rows returns a 400 instead of Ok.
            if (_unitofWork.Complete(true) == 0)
            {
                var _BadRequestObjectResult = await Task.Run(() => BadRequest("خطای سیستمی در حذف چاه"));
                return _BadRequestObjectResult;
            }
            var s = await Task.Run(() => Ok());
            return s;
        }
    }
}
