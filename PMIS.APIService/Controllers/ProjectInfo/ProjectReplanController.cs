/*
 * Exposes HTTP endpoints for reading, listing, saving, toggling, extending and deleting project
 * replans. Each action works through the shared unit of work: it reads or stages changes via the
 * ProjectReplanExtend repository, and write actions then call Complete(true) to persist. Reads are
 * shaped into view models and returned as JSON. Failures come back as 400 responses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using PMIS.APIService.HelperClass;
using PMIS.Domain.Repository;
using PMIS.Infrastructure;
using PMIS.Infrastructure.ViewModels.ProjectInfo;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace PMIS.APIService.Controllers.ProjectInfo
{
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class ProjectReplanController : Controller
    {
        /// <summary>
        /// Shared by every action. Repository calls only stage changes, and nothing is saved until
        /// an action calls Complete(true).
        /// </summary>
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;

        public ProjectReplanController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }
        
        [HttpGet("{GUID}")]
        public async Task<IActionResult> Get(Guid GUID)
        {
           
            // Only the listed fields are copied into the view model, so any other view-model
            // properties keep their default values in the JSON.
            var _ProjectReplan = _unitofWork.ProjectReplanExtend.GetByGUID(GUID);
            var ProjectReplan = new PMIS.Infrastructure.ViewModels.ProjectInfo.ProjectReplan()
            {
                StartDate = _ProjectReplan.StartDate,
                EndDate=_ProjectReplan.EndDate,
                ApplayDate = _ProjectReplan.ApplayDate,
                Note = _ProjectReplan.Note,
                Name = _ProjectReplan.Name,
                GUID = _ProjectReplan.GUID,
                isActive = _ProjectReplan.isActive,
                isDraft = _ProjectReplan.isDraft
            };
            return await Task.Run(() => Json(ProjectReplan));
        }

        [HttpGet("GetAllProjectReplanByProjectGUIDForGrid/{ProjectGUID}")]
        public async Task<IActionResult> GetAllProjectReplanByProjectGUIDForGrid(Guid ProjectGUID,[FromHeader] HeaderHelper HeaderHelper)
        {

            var _AllProjectReplan = _unitofWork.ProjectReplanExtend.GetAllProjectReplanByProjectGUIDForGrid(ProjectGUID);
            // The filter is skipped when the header is missing, empty or the literal text "null"
            // (as a client may send it). Otherwise only rows whose Name contains the filter text
            // are kept.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "") { _AllProjectReplan = _AllProjectReplan.Where(w => w.Name.Contains(HeaderHelper.filter)); }
            // Counted after filtering and with no paging, so TotalCount equals the number of rows
            // in data.
            var TotalCount = _AllProjectReplan.Count();
            List<ProjectReplanForGrid> AllProjectReplan = _AllProjectReplan.ToList();

            return await Task.Run(() => Json(new { data = AllProjectReplan, TotalCount}));
        }

        [HttpGet("ExtendProjectPeriod/{ProjectReplaneGUID}/{UserGUID}/{EndDate}")]
        public async Task<IActionResult> ExtendProjectPeriod(Guid ProjectReplaneGUID,Guid UserGUID,string EndDate)
        {
            // The route carries the date with '*' in place of '/', since '/' would split the route
            // segment. For example, "a*b*c" becomes "a/b/c" before Convert.ToDateTime parses it.
            // The parsed value is used only in the success message.
            DateTime _EndDate = Convert.ToDateTime(EndDate.Replace("*","/"));
            // The repository returns the text "OK" on success; any other string is passed back
            // unchanged as the BadRequest body. Complete runs whatever the result is.
            string _AllProjectReplan = _unitofWork.ProjectReplanExtend.ProjectExtendtCurrentPlan(ProjectReplaneGUID,HttpContext.User.GetUserGUID(),EndDate);
            _unitofWork.Complete(true);

            if (_AllProjectReplan == "OK") 
                return await Task.Run(() => Json("بازه برنامه فعال به تاریخ" + MyType.CPersian(_EndDate) + " تغییر پیدا کرد"));
            else
                return await Task.Run(() => BadRequest(_AllProjectReplan));
        }


        [HttpGet("GetAllProjectReplanByProjectGUIDForCombo/{ProjectGUID}")]
        public async Task<IActionResult> GetAllProjectReplanByProjectGUIDForCombo(Guid ProjectGUID)
        {

            List<ProjectReplanForCombo> _AllProject = _unitofWork.ProjectReplanExtend.GetAllProjectReplanByProjectGUIDForCombo(ProjectGUID);

            return await Task.Run(() => Json(_AllProject));
        }

        [HttpGet("GetProjectReplanEndDateByProjectReplaneGUID/{ProjectReplaneGUID}")]
        public async Task<IActionResult> GetProjectReplanEndDateByProjectReplaneGUID(Guid ProjectReplaneGUID)
        {

            // An empty GUID gets a 200 with no body instead of a lookup.
            if (ProjectReplaneGUID == Guid.Empty) return await Task.Run(() => Ok());
           var EndDate = _unitofWork.ProjectReplanExtend.GetByGUID(ProjectReplaneGUID).EndDate;
            return await Task.Run(() => Json(EndDate));
        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody]PMIS.Infrastructure.ViewModels.ProjectInfo.ProjectReplan ProjectReplan)
        {
            // Overwrites any UserGUID the client sent with the signed-in user's GUID, before model
            // validation runs.
            ProjectReplan.UserGUID = HttpContext.User.GetUserGUID();
            if (!ModelState.IsValid)
                return await Task.Run(() => BadRequest());

         
            Guid ProjectReplanGUID = _unitofWork.ProjectReplanExtend.SaveData(ProjectReplan);
            // Complete returns the number of saved changes, so zero means nothing was written and
            // the request is rejected.
            if (_unitofWork.Complete(true) == 0)
                return await Task.Run(() => BadRequest());

            return await Task.Run(() => Json(ProjectReplanGUID));
        }

        [HttpGet("ChangeState/{GUID}")]
        public async Task<IActionResult> ChangeState(Guid GUID)
        {
            if (GUID == Guid.Empty) return await Task.Run(() => BadRequest());

            var ThisModel = _unitofWork.ProjectReplanExtend.GetByGUID(GUID);
            // Flips the draft flag and sets isActive to the old draft value, which leaves the two
            // flags opposite. For example, a draft plan becomes active and non-draft, and an
            // active plan becomes draft and inactive.
            var isDraft = ThisModel.isDraft;
            ThisModel.isDraft = !isDraft;
            ThisModel.isActive = isDraft;

            // The project report is regenerated only when the plan becomes active, using its end
            // date. This work is staged in the same unit of work, so the Complete below saves it
            // together with the flag change.
            if (ThisModel.isActive)
            {
                var ThisProject = _unitofWork.Projects.Get(ThisModel.ProjectID);
                _unitofWork.ProjectExtend.GenerateProjectReport(ThisProject.GUID.Value, ThisModel.isActive, ThisModel.EndDate);
            }

            if (_unitofWork.Complete(true) == 0)
                return await Task.Run(() => BadRequest());

             return await Task.Run(() => Ok());
        }

        [HttpDelete("{GUID}")]
        public async Task<IActionResult> Delete(Guid GUID)
        {
            if (GUID == Guid.Empty) return await Task.Run(() => BadRequest());

            // A false result means the repository refused the deletion. The fixed message is
            // returned, and Complete is never reached.
            bool Result = _unitofWork.ProjectReplanExtend.DeleteByGUID(GUID);

            if (!Result) return await Task.Run(() => BadRequest("برنامه فعال شده است و شما دارد به حذف برنامه نمیباشید"));

            if (_unitofWork.Complete(true) == 0)
                return await Task.Run(() => BadRequest());

            return await Task.Run(() => Ok());
        }
    }
}
