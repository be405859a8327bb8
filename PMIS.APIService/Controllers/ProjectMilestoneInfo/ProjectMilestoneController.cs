/*
 * Serves authenticated HTTP endpoints under api/ProjectMilestone to list, read, create, update and
 * delete the milestones of a project. Every action goes through the injected unit of work. Each
 * write is committed with Complete(true), and a result of zero is answered with 400. Incoming view
 * models carry project and milestone-type GUIDs, which are resolved to numeric IDs before the
 * entity is stored. Each response is built inside Task.Run and awaited, so the data work itself
 * runs synchronously.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PMIS.APIService.HelperClass;
using PMIS.Domain.Repository;
using PMIS.Infrastructure.ViewModels.ProjectInfo;

namespace PMIS.APIService.Controllers.ProjectMilestoneInfo
{
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class ProjectMilestoneController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;

        public ProjectMilestoneController(
            IMapper mapper,
            IUnitOfWork unitOfWork,
            IHttpContextAccessor httpContextAccessor
        )
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        [HttpGet]
        [Route("GetAllProjectMilestoneByProjectGUID/{ProjectGUID}")]
        public async Task<IActionResult> GetAllProjectMilestoneByProjectGUID(Guid ProjectGUID, [FromHeader] HeaderHelper HeaderHelper)
        {
            var _AllProjectMilestone = _unitofWork.ProjectMilestoneExtend.GetProjectMilestoneInfoByProjectGUID(ProjectGUID);
            // The filter header counts as absent when it is null, empty or the literal text
            // "null", so a client that sends "null" gets an unfiltered list.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                _AllProjectMilestone = _AllProjectMilestone.Where(w => w.MilestoneTitle.Contains(HeaderHelper.filter));
            }

            // The count is taken after filtering but before paging, so the client gets the total
            // number of matches. For example, 37 matching titles with pageSize 10 yield at most 10
            // rows in data and 37 in count.
            int TotalCount = _AllProjectMilestone.Count();
            // With pageSize zero or below, every filtered row is returned in repository order.
            // Otherwise rows are sorted by title first, so that Skip and Take cut consistent
            // pages.
            if (HeaderHelper.pageSize > 0)
            {
                _AllProjectMilestone = _AllProjectMilestone.OrderBy(o => o.MilestoneTitle)
                    .Skip(HeaderHelper.TakeIndex)
                    .Take(HeaderHelper.pageSize);
            }
            // The page and the pre-paging count are wrapped in one JSON object, which gives the
            // client enough to build a pager.
            var TaskForGetAllProjectMilestone = Task.Run(() => Json(new { data = _AllProjectMilestone, count = TotalCount }));

            var q = await TaskForGetAllProjectMilestone;
            return q;
        }

        [HttpGet]
        [Route("{GUID}")]
        public async Task<IActionResult> Get(Guid GUID)
        {
            // The milestone is fetched by its GUID and serialized as the repository returns it.
            var _ProjectMilestone = _unitofWork.ProjectMilestoneExtend.Get(GUID);
            var TaskGetById = Task.Run(() => Json(_ProjectMilestone));

            var q = await TaskGetById;
            return q;
        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody] PMIS.Infrastructure.ViewModels.ProjectInfo.ProjectMilestone ProjectMilestone)
        {
            // An invalid model is rejected before any lookup or write happens.
            if (!ModelState.IsValid)
            {
                var TaskForBadRequest = Task.Run(() => BadRequest());
                return await TaskForBadRequest;
            }
            // The project and milestone type are looked up by GUID so that their numeric IDs can
            // be set as foreign keys on the new entity.
            var _project = _unitofWork.ProjectExtend.GetByGUID(ProjectMilestone.ProjectGUID);
            var _MilestoneType = _unitofWork.MilestoneTypeExtend.GetByGUID(ProjectMilestone.MilestoneTypeGUID);

            var _ProjectMilestone = _mapper.Map<PMIS.Domain.Entities.ProjectInfo.ProjectMilestone>(ProjectMilestone);

            // The GUID is generated here and replaces anything the mapping copied from the request
            // body.
            _ProjectMilestone.GUID = System.Guid.NewGuid();
            _ProjectMilestone.ProjectID = _project.ID;
            _ProjectMilestone.MilestoneTypeID = _MilestoneType.ID;

            _unitofWork.ProjectMilestones.Add(_ProjectMilestone);

            // A commit that reports zero affected rows is treated as a failed insert and answered
            // with 400.
            if (_unitofWork.Complete(true) == 0)
            {
                var TaskForBadRequest = Task.Run(() => BadRequest());
                return await TaskForBadRequest;
            }

            // The response carries the entity's numeric ID, read after the commit.
            var TaskGetById = Task.Run(() => Json(_ProjectMilestone.ID));

            var q = await TaskGetById;
            return q;
        }

        [HttpPut]
        [Route("{GUID}")]
        public async Task<IActionResult> Put(Guid GUID, [FromBody] PMIS.Infrastructure.ViewModels.ProjectInfo.ProjectMilestone ProjectMilestone)
        {
            if (!ModelState.IsValid)
            {
                var TaskForBadRequest = Task.Run(() => BadRequest());
                return await TaskForBadRequest;
            }
            var _MilestoneType = _unitofWork.MilestoneTypeExtend.GetByGUID(ProjectMilestone.MilestoneTypeGUID);

            // Only the fields assigned below are taken from the request. The milestone's project
            // link and GUID stay as stored.
            var _ProjectMilestone = _unitofWork.ProjectMilestoneExtend.GetByGUID(GUID);

            _ProjectMilestone.MilestoneTypeID = _MilestoneType.ID;
            _ProjectMilestone.MilestoneTitle = ProjectMilestone.MilestoneTitle;
            _ProjectMilestone.MilestoneTitleP = ProjectMilestone.MilestoneTitleP;
            _ProjectMilestone.MilestoneOrder = ProjectMilestone.MilestoneOrder;
            _ProjectMilestone.MilestonePriority = ProjectMilestone.MilestonePriority;
            _ProjectMilestone.ProjectMilestoneDisabled = ProjectMilestone.ProjectMilestoneDisabled;

            // A zero result from the commit is answered with 400, the same way as in Post.
            if (_unitofWork.Complete(true) == 0)
            {
                var TaskForBadRequest = Task.Run(() => BadRequest());
                return await TaskForBadRequest;
            }

            var TaskGetById = Task.Run(() => Ok());

            var q = await TaskGetById;
            return q;
        }

        [HttpDelete]
        [Route("{GUID}")]
        public async Task<IActionResult> Delete(Guid GUID)
        {
            // An empty GUID is rejected before any repository call.
            if (GUID == Guid.Empty)
            {
                var TaskForBadRequest = Task.Run(() => BadRequest());
                return await TaskForBadRequest;
            }

            var _ProjectMilestone = _unitofWork.ProjectMilestoneExtend.GetByGUID(GUID);

            // The removal is only staged here and is written by the Complete call that follows.
            _unitofWork.ProjectMilestones.Remove(_ProjectMilestone);

            if (_unitofWork.Complete(true) == 0)
            {
                var TaskForBadRequest = Task.Run(() => BadRequest());
                return await TaskForBadRequest;
            }

            var TaskGetById = Task.Run(() => Ok());

            var q = await TaskGetById;
            return q;
        }
    }
}
