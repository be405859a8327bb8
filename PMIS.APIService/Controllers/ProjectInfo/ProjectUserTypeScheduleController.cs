/*
 * Serves project-level endpoints used around user-type schedules. They return a project list for
 * combos, a project's schedule rows together with its report period type, a default schedule
 * pattern, the project's start date and info, and they read and update the project record itself.
 * Post replaces a project's whole schedule set: it maps the posted rows to entities, stamps them
 * with the project's ID and report period type, deletes the existing rows and inserts the new
 * ones. Put maps an edited project view model onto the stored entity and recomputes the Persian
 * start date. The parameterless Get and the Delete endpoint only return BadRequest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using PMIS.APIService.HelperClass;
using PMIS.Domain.Repository;
using PMIS.Infrastructure.ViewModels.ProjectInfo;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PMIS.Domain.Entities.ProjectInfo;

namespace PMIS.APIService.Controllers.ProjectInfo
{
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class ProjectUserTypeScheduleController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        /// <summary>
        /// The AutoMapper instance that Post and Put use to convert between view models and
        /// entities.
        /// </summary>
        private readonly IMapper _mapper;

        public ProjectUserTypeScheduleController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }
        
        [HttpGet]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {
            // This is a placeholder, and any call to the bare route gets a 400 with a fixed text.
            return await Task.Run(() => BadRequest("Hello, I'm project ;)"));
        }

        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {
            // Each project is offered with its ProjectSubject as the display Name, and the list is
            // sorted by that name. The query runs when Json serializes the result.
            var _AllProject = _unitofWork.Projects.GetAll().Select(s=> new PMIS.Infrastructure.ViewModels.ProjectInfo.ProjectForCombo() {GUID=s.GUID,Name=s.ProjectSubject }).OrderBy(o=>o.Name);

            return await Task.Run(() => Json(_AllProject));
        }

        [HttpGet("GetProjectUserTypeScheduleByProjectGUIDForGrid/{ProjectGUID}")]
        public async Task<IActionResult> GetProjectUserTypeScheduleByProjectGUIDForGrid(Guid ProjectGUID, [FromHeader] HeaderHelper HeaderHelper)
        {

            List<PMIS.Infrastructure.ViewModels.ProjectInfo.ProjectUserTypeSchedule> _AllData = _unitofWork.ProjectUserTypeScheduleExtend.GetProjectUserTypeScheduleByProjectGUID(ProjectGUID);
            // The project's report period type is returned beside the rows so the client can show
            // which period the schedule uses.
            PMIS.Infrastructure.ViewModels.BaseTable.ReportPeriodType _ProjectReportPeriodType = _unitofWork.ReportPeriodTypeExtend.GetReportPeriodTypeByProjectGUID(ProjectGUID);
            // TotalCount is the full list length; no filter or paging is applied to this grid.
            var TotalCount = _AllData.Count();

            return await Task.Run(() => Json(new { data = _AllData, ProjectReportPeriodType = _ProjectReportPeriodType, TotalCount }));
        }

        [HttpGet("GetDefualtUserTypeSchedulePatternListByProjectGUID/{ProjectGUID}")]
        public async Task<IActionResult> GetDefualtUserTypeSchedulePatternListByProjectGUID(Guid ProjectGUID, [FromHeader] HeaderHelper HeaderHelper)
        {

            List<PMIS.Infrastructure.ViewModels.ProjectInfo.ProjectUserTypeSchedule> _AllData = _unitofWork.ProjectUserTypeScheduleExtend.GetDefualtUserTypeSchedulePatternListByProjectGUID(ProjectGUID);
            var TotalCount = _AllData.Count();

            return await Task.Run(() => Json(new { data = _AllData, TotalCount }));
        }

        [HttpGet("GetProjectStartDateByProjectGUID/{ProjectGUID}")]
        public async Task<IActionResult> GetProjectStartDateByProjectGUID(Guid ProjectGUID)
        {

            // An empty GUID is rejected before the lookup; otherwise the project's
            // ProjectActualStart is returned as it is stored.
            if (ProjectGUID == Guid.Empty) return await Task.Run(() => BadRequest());
            var StartDate = _unitofWork.ProjectExtend.GetByGUID(ProjectGUID).ProjectActualStart;
            return await Task.Run(() => Json(StartDate));
        }

        [HttpGet("GetProjectInfoByProjectGUID/{ProjectGUID}")]
        public async Task<IActionResult> GetProjectInfoByProjectGUID(Guid ProjectGUID)
        {

            var _ProjectInfo = _unitofWork.ProjectExtend.GetProjectInfoByProjectGUID(ProjectGUID);
            return await Task.Run(() => Json(_ProjectInfo));
        }

        [HttpGet("{GUID}")]
        public async Task<IActionResult> Get(Guid GUID)
        {
            var _Project = _unitofWork.ProjectExtend.GetByGUID(GUID);
            // Some names differ between the entity and the view model: ContractorID comes from
            // ContractorCompanyID, ExecutorNOCID from ClientCompanyID and MCCompanyID from
            // ManagmentContractorCompanyID. GUID is taken from the route. CurrencyID is read with
            // .Value, so the project must have a currency set or the read throws
            // InvalidOperationException.
            var Project = new PMIS.Infrastructure.ViewModels.ProjectInfo.Project()
            {
                ID = _Project.ID,
                AreaID = _Project.AreaID,
                ContractorExecutiveFullName = _Project.ContractorExecutiveFullName,
                ContractorExecutiveMobile = _Project.ContractorExecutiveMobile,
                ContractorID = _Project.ContractorCompanyID,
                ContractorManagerName = _Project.ContractorManagerName,
                ContractorMobile = _Project.ContractorMobile,
                ContractPrice = _Project.ContractPrice,
                ExecutorMobile = _Project.ExecutorMobile,
                ExecutorName = _Project.ExecutorName,
                ExecutorNOCID = _Project.ClientCompanyID,
                GUID = GUID,
                IsClosed = _Project.IsClosed,
                IsDeleted = _Project.IsDeleted,
                Lat = _Project.Lat,
                Long = _Project.Long,
                MCCompanyID = _Project.ManagmentContractorCompanyID,
                MCManagerName = _Project.MCManagerName,
                MCMobile = _Project.MCMobile,
                NetCapacity = _Project.NetCapacity,
                NewWells = _Project.NewWells,
                PreStartMilestoneID = _Project.PreStartMilestoneID,
                ProjectActualShamsiStart = _Project.ProjectActualShamsiStart,
                ProjectActualStart = _Project.ProjectActualStart,
                ProjectBudget = _Project.ProjectBudget,
                ProjectCode = _Project.ProjectCode,
                ProjectSubject = _Project.ProjectSubject,
                ProjectTypeID = _Project.ProjectTypeID,
                ReEntryWells = _Project.ReEntryWells,
                ReportDaysOfWeek = _Project.ReportDaysOfWeek,
                ReportPeriodTypeID = _Project.ReportPeriodTypeID,
                SurfaceFacilities = _Project.SurfaceFacilities,
                WorkOverWells = _Project.WorkOverWells,
                CurrencyID = _Project.CurrencyID.Value
            };
            return await Task.Run(() => Json(Project));
        }


        [HttpPost]
        public async Task<IActionResult> Post([FromBody] List<PMIS.Infrastructure.ViewModels.ProjectInfo.ProjectUserTypeSchedule> obj)
        {
            if (!ModelState.IsValid)
                return await Task.Run(() => BadRequest());
            // An empty or missing list is rejected, because the first row's ProjectGUID identifies
            // the project for the whole batch.
            if (obj == null || obj.Count==0)
                return await Task.Run(() => BadRequest("مقداری جهت ذخیره در سیستم وجود ندارد"));
            // All rows are taken to belong to the first row's project; the ProjectGUID on later
            // rows is not read.
            var _Project=_unitofWork.ProjectExtend.GetByGUID(obj[0].ProjectGUID);

            // Every schedule row needs the project's report period type, so a project without one
            // is refused before anything is changed.
            if (!_Project.ReportPeriodTypeID.HasValue) return await Task.Run(() => BadRequest("مدل گزارش دهی برای این پروژه تعریف نشده است"));

            List<Domain.Entities.ProjectInfo.ProjectUserTypeSchedule> _ProjectUserTypeSchedules = _mapper.Map<List<Domain.Entities.ProjectInfo.ProjectUserTypeSchedule>>(obj);
            List<Domain.Entities.ProjectInfo.ProjectUserTypeSchedule> _ProjectUserTypeSchedules2 = new List<Domain.Entities.ProjectInfo.ProjectUserTypeSchedule>() { };

            // Each row is reset to ID 0 so it is inserted as new, and its ProjectID and
            // ReportPeriodTypeID are overwritten from the project. For example, three rows posted
            // for a project with ID 7 and ReportPeriodTypeID 2 all become ID 0, ProjectID 7,
            // ReportPeriodTypeID 2.
            foreach (var row in _ProjectUserTypeSchedules)
            {
                row.ID = 0;
                row.ProjectID = _Project.ID;
                row.ReportPeriodTypeID = _Project.ReportPeriodTypeID.Value;
                _ProjectUserTypeSchedules2.Add(row);
            }
            // The existing rows are removed and saved in their own commit before the new rows are
            // added. A post therefore replaces the full set and never merges with it.
            var _OldProjectUserTypeSchedules = _unitofWork.ProjectUserTypeScheduleExtend.GetProjectUserTypeScheduleByProjectGUIDForDelete(obj[0].ProjectGUID);
            if (_OldProjectUserTypeSchedules != null && _OldProjectUserTypeSchedules.Count > 0)
            {
                _unitofWork.ProjectUserTypeSchedules.RemoveRange(_OldProjectUserTypeSchedules);
                _unitofWork.Complete(true);
            }
            _unitofWork.ProjectUserTypeSchedules.AddRange(_ProjectUserTypeSchedules2);
            if (_unitofWork.Complete(true) == 0)
                return await Task.Run(() => BadRequest());

            // The response is the project's integer ID, not a GUID.
            return await Task.Run(() => Json(_Project.ID));
        }
        
        [HttpPut("{GUID}")]
        public async Task<IActionResult> Put(Guid GUID, [FromBody]PMIS.Infrastructure.ViewModels.ProjectInfo.Project Project)
        {
            if (!ModelState.IsValid)
                return await Task.Run(() => BadRequest());

            var _Project = _unitofWork.ProjectExtend.GetByGUID(GUID);
            if (_Project == null)
                return await Task.Run(() => BadRequest());

            // The posted values are copied onto the loaded entity, so the unit of work saves them
            // as an update to that record.
            _mapper.Map(Project, _Project);
            // Whenever ProjectActualStart has a value, the Persian start date is derived from it
            // with MyType.CPersian. That replaces whatever shamsi text the client sent.
            if (_Project.ProjectActualStart.HasValue)
            {
                _Project.ProjectActualShamsiStart = Infrastructure.MyType.CPersian(_Project.ProjectActualStart);
            }
            // The route GUID is restored in case the mapping overwrote it with the value from the
            // body.
            _Project.GUID = GUID;
            if (_unitofWork.Complete(true) == 0)
                return await Task.Run(() => BadRequest());

            return await Task.Run(() => Json(_Project.ID));
        }

        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // Deletion is not offered here, and any ID gets a 400.
            return await Task.Run(() => BadRequest());
        }

    }
}
