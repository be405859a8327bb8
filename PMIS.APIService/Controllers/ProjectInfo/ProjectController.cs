/*
 * Serves authenticated, CORS-enabled HTTP endpoints for projects. Every read and write goes
 * through the injected IUnitOfWork and its repositories. Data moves between the Project entity and
 * the Infrastructure.ViewModels.ProjectInfo.Project view model either through AutoMapper or by
 * hand. Per-user lists take the user from the signed-in principal through GetUserGUID, not from
 * the route. Writes stage changes on the unit of work, then call Complete(true) and treat a return
 * of zero as failure. GenerateProjectReport chains several recalculation steps in a fixed order
 * and reports the first step that throws. Each response object is built inside a Task.Run lambda
 * and awaited, and those lambdas only construct results.
 */
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PMIS.APIService.HelperClass;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Domain.Repository;
using PMIS.Infrastructure;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace PMIS.APIService.Controllers.ProjectInfo
{
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class ProjectController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;
        public ProjectController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }
        [HttpGet]
        public async Task<IActionResult> Get([FromHeader]HeaderHelper HeaderHelper)
        {
           
            var output = await Task.Run(() =>
            {
                return BadRequest("Hello, I'm project ;)");
            });
            return output;
        }
        /// <summary>
        /// Returns the projects the signed-in user can see for the given software and portfolio,
        /// each projected to its GUID with ProjectSubject as Name and sorted by name; the UserGUID
        /// route value is not read.
        /// </summary>
        [HttpGet("GetForCombo/{UserGUID}/{SoftwareID}/{ProjectPortfolioID}")]
        public async Task<IActionResult> GetForCombo(Guid UserGUID, int SoftwareID, int ProjectPortfolioID)
        {
            // Only negative portfolio IDs are rejected; zero passes to GetByUserGUID unchanged.
            if (ProjectPortfolioID < 0)
            {
                var o = await Task.Run(() =>
                {
                    return BadRequest();
                });
                return o;
            }
            var _AllProject = _unitofWork.ProjectExtend.GetByUserGUID(HttpContext.User.GetUserGUID(), SoftwareID, ProjectPortfolioID).Select(s => new Infrastructure.ViewModels.ProjectInfo.ProjectForCombo() { GUID = s.GUID, Name = s.ProjectSubject })
                .OrderBy(o => o.Name);
            var output = await Task.Run(() =>
            {
                return Json(_AllProject);
            });
            return output;
        }
        /// <summary>
        /// Uses the same GUID/Name projection as the per-user combo, but over every project in the
        /// repository with no user, software or portfolio filter.
        /// </summary>
        [HttpGet("GetAllForCombo")]
        public async Task<IActionResult> GetForCombo()
        {
            var _AllProject = _unitofWork.Projects.GetAll().Select(s => new Infrastructure.ViewModels.ProjectInfo.ProjectForCombo() { GUID = s.GUID, Name = s.ProjectSubject })
                .OrderBy(o => o.Name);
            var output = await Task.Run(() =>
            {
                return Json(_AllProject);
            });
            return output;
        }
        [HttpGet("GetAppVersion")]
        public async Task<IActionResult> GetAppVersion()
        {
            // The response body is only the KeyValue of the portal config whose ID is 2.
            var _Config = _unitofWork.PortalConfigs.Get(2).KeyValue;
            var output = await Task.Run(() =>
            {
                return Json(_Config);
            });
            return output;
        }
        /// <summary>
        /// Rebuilds a project's report data in four guarded steps. Each failure returns 400 with
        /// the text "StepN =&gt;" followed by the exception message, and no later step runs.
        /// </summary>
        [HttpGet("GenerateProjectReport/{ProjectGUID}")]
        public async Task<IActionResult> GenerateProjectReport(Guid ProjectGUID)
        {
            string _Result = "OK";
            string _Error = "";
            try
            {
                // _Result keeps the generator's return value and decides the final response.
                // Complete(true) commits this step's changes before step 2 starts, so a failure in
                // steps 2 to 4 leaves step 1's work saved.
                _Result = _unitofWork.ProjectExtend.GenerateProjectReport(ProjectGUID, true, null);
                _unitofWork.Complete(true);
            }
            catch(Exception e)
            {
                var output = await Task.Run(() =>
                {
                    return BadRequest("Step1 =>"+ e.Message);
                });
                return output;
            }
            try
            {
                // Level 1 initialisation runs for both values of the second argument, true first
                // and then false; only an exception stops the chain here.
                _Error = _unitofWork.ProjectPeriodPlanProgressExtend.InitializationTimeBehindLevel1(ProjectGUID, true, true);
                _Error = _unitofWork.ProjectPeriodPlanProgressExtend.InitializationTimeBehindLevel1(ProjectGUID, false, true);
            }
            catch (Exception e)
            {
                var output = await Task.Run(() =>
                {
                    return BadRequest("Step2 =>"+ e.Message);
                });
                return output;
            }
            try
            {
                // Level 2 initialisation starts only after level 1 has finished for both flag
                // values.
                _Error = _unitofWork.ProjectPeriodPlanProgressExtend.InitializationTimeBehindLevel2(ProjectGUID, true, true);
                _Error = _unitofWork.ProjectPeriodPlanProgressExtend.InitializationTimeBehindLevel2(ProjectGUID, false, true);
            }
            catch (Exception e)
            {
                var output = await Task.Run(() =>
                {
                    return BadRequest("Step3 =>" + e.Message);
                });
                return output;
            }
            try
            {
                //Get All Reports
                var _AllReport = _unitofWork.ProjectReportExtend.GetListByProjectGUID(ProjectGUID, false, false);
                // For each report, time-behind is calculated from level 3 down to level 1, first
                // with a last argument of 1 and then with 0, and each level runs for true and then
                // false. That makes twelve calls per report. An empty report list makes this step
                // do nothing.
                foreach (var item in _AllReport)
                {
                    //Calculation For Eachj Report
                    _Error = _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel3(item.ID, true, 1);
                    _Error = _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel3(item.ID, false, 1);
                    _Error = _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel2(item.ID, true, 1);
                    _Error = _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel2(item.ID, false, 1);
                    _Error = _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel1(item.ID, true, 1);
                    _Error = _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel1(item.ID, false, 1);
                    _Error = _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel3(item.ID, true, 0);
                    _Error = _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel3(item.ID, false, 0);
                    _Error = _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel2(item.ID, true, 0);
                    _Error = _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel2(item.ID, false, 0);
                    _Error = _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel1(item.ID, true, 0);
                    _Error = _unitofWork.ProjectPeriodActualProgressExtend.CalcTimeBehindLevel1(item.ID, false, 0);
                }
            }
            catch (Exception e)
            {
                var output = await Task.Run(() =>
                {
                    return BadRequest("Step4 =>" + e.Message);
                });
                return output;
            }
            // The response depends on whether _Result parses as an int. For example, "15" is
            // returned as JSON with status 200, while any non-numeric text becomes the body of a
            // 400.
            if(int.TryParse(_Result, out _))
            {
                var output = await Task.Run(() =>
                {
                    return Json(_Result);
                });
                return output;
            }else

            {
                var output = await Task.Run(() =>
                {
                    return BadRequest(_Result);
                });
                return output;
            }
        }
        /// <summary>
        /// Passes the boolean from SetDefaultUserTypeSchedulePattern straight back as JSON, so a
        /// false result is still HTTP 200.
        /// </summary>
        [HttpGet("SetDefaultUserTypeSchedulePattern/{ProjectGUID}/{ReportPeriodTypeID}")]
        public async Task<IActionResult> SetDefaultUserTypeSchedulePattern(Guid ProjectGUID,int ReportPeriodTypeID)
        {
            bool _Result = _unitofWork.ProjectExtend.SetDefaultUserTypeSchedulePattern(ProjectGUID, ReportPeriodTypeID);
            var output = await Task.Run(() =>
            {
                return Json(_Result);
            });
            return output;
        }
        /// <summary>
        /// Serves one page of the signed-in user's projects for a grid, optionally filtered by
        /// subject, together with the total match count. The UserGUID route value is not read.
        /// </summary>
        [HttpGet("GetAllProjectByUserGUIDForGrid/{UserGUID}")]
        public async Task<IActionResult> GetAllProjectByUserGUIDForGrid(Guid UserGUID, [FromHeader]HeaderHelper HeaderHelper)
        {
            var _AllProject = _unitofWork.ProjectExtend.GetAllProjectByUserGUIDForGrid(HttpContext.User.GetUserGUID());
            // The header filter is skipped when it is null, empty or the literal text "null";
            // otherwise only subjects containing it are kept.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter!="")
            {
                _AllProject = _AllProject.Where(w => w.ProjectSubject.Contains(HeaderHelper.filter));
            }
            // TotalCount is taken after filtering but before paging, so the grid receives the full
            // match count alongside one page.
            int TotalCount = _AllProject.Count();
            //اگر همه ی رکورد ها بدون صفحه بندی درخواست شدند خودکفایت را عدد صفر ارسال کنید
            if (HeaderHelper.pageSize > 0)
            {
                // Sorting by subject is applied only when paging. With TakeIndex 20 and pageSize
                // 10, the response holds rows 21 to 30 of the sorted, filtered list; with pageSize
                // zero or less, rows keep repository order.
                _AllProject = _AllProject
            .OrderBy(o => o.ProjectSubject)
            .Skip(HeaderHelper.TakeIndex)
            .Take(HeaderHelper.pageSize);
            }
            var output = await Task.Run(() =>
            {
                return Json(new
                {
                    data = _AllProject,
                    totalRecord = TotalCount
                });
            });
            return output;
        }
        [HttpGet("GetProjectStartDateByProjectGUID/{ProjectGUID}")]
        public async Task<IActionResult> GetProjectStartDateByProjectGUID(Guid ProjectGUID)
        {
            // An empty GUID is rejected before any lookup. An unknown project also gives 400 here,
            // not the 404 that Get(GUID) returns.
            if (ProjectGUID == Guid.Empty)
            {
                var o = await Task.Run(() =>
                {
                    return BadRequest();
                });
                return o;
            }
            var _StartProject = _unitofWork.ProjectExtend.GetByGUID(ProjectGUID);
            if (_StartProject == null)
            {
                return BadRequest();
            }
            // ProjectActualStart is nullable, so a project with no start date returns JSON null.
            DateTime? StartDate = _StartProject.ProjectActualStart;
            var output = await Task.Run(() =>
            {
                return Json(StartDate);
            });
            return output;
        }
        [HttpGet("GetProjectInfoByProjectGUID/{ProjectGUID}")]
        public async Task<IActionResult> GetProjectInfoByProjectGUID(Guid ProjectGUID)
        {
            // The result of GetProjectInfoByProjectGUID is serialised as it is, with no null
            // check.
            var _ProjectInfo = _unitofWork.ProjectExtend.GetProjectInfoByProjectGUID(ProjectGUID);
            var output = await Task.Run(() =>
            {
                return Json(_ProjectInfo);
            });
            return output;
        }
        [HttpGet("{GUID}")]
        public async Task<IActionResult> Get(Guid GUID)
        {
            Project _Project = _unitofWork.ProjectExtend.GetByGUID(GUID);
            if (_Project == null)
            {
                return NotFound();
            }

            // This hand-built mapping renames entity columns to view-model names: ClientCompanyID
            // becomes ExecutorNOCID, ContractorCompanyID becomes ContractorID and
            // ManagmentContractorCompanyID becomes MCCompanyID, the reverse of what Post and Put
            // do. CurrencyID is read through .Value, so the entity must have a currency or an
            // InvalidOperationException is thrown.
            var Project = new Infrastructure.ViewModels.ProjectInfo.Project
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
                CurrencyID = _Project.CurrencyID.Value,
                MinimumSPI = _Project.MinimumSPI,
                ReportStartDayPeriod = _Project.ReportStartDayPeriod,
                EffectiveDayPeriod=_Project.EffectiveDayPeriod,
                ExchangeRate=_Project.ExchangeRate,
                IssueUserTypeID = _Project.IssueUserTypeID,
                ProjectContractTypeID = _Project.ProjectContractTypeID,
                FundingSource = _Project.FundingSource,
                ProjectPortfolioID = _Project.ProjectPortfolioID,
                ExchangeRate2=_Project.ExchangeRate2,
                ContractPrice2 = _Project.ContractPrice2,
                CurrencyID2 = _Project.CurrencyID2
            };
            var output = await Task.Run(() =>
            {
                return Json(Project);
            });
            return output;
        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody]Infrastructure.ViewModels.ProjectInfo.Project Project)
        {
            // A model that fails binding or validation returns 400 before anything is mapped.
            if (!ModelState.IsValid)
            {
                var o = await Task.Run(() =>
                {
                    return BadRequest();
                });
                return o;
            }
            var _Project = _mapper.Map<Project>(Project);
            // A fresh GUID is assigned on every create, replacing any GUID sent in the body.
            _Project.GUID = Guid.NewGuid();
            // The Shamsi start is derived from ProjectActualStart by MyType.CPersian, so both
            // start columns are written together.
            _Project.ProjectActualShamsiStart =  PMIS.Infrastructure.MyType.CPersian(_Project.ProjectActualStart);
            // The three view-model IDs are copied into the entity's company columns. The entity's
            // own MCCompanyID, ExecutorNOCID and ContractorID are then cleared, so these values
            // are stored only in the company columns.
            _Project.ClientCompanyID = Project.ExecutorNOCID;
            _Project.ContractorCompanyID = Project.ContractorID;
            _Project.ManagmentContractorCompanyID = Project.MCCompanyID;
            _Project.MCCompanyID = null;
            _Project.ExecutorNOCID = null;
            _Project.ContractorID = null;
            _unitofWork.Projects.Add(_Project);
            // If Complete returns 0 the response is 400; otherwise the response is the entity's ID
            // as read after the save.
            if (_unitofWork.Complete(true) == 0)
            {
                var x = await Task.Run(() => { 
                    return BadRequest(); 
                });
                return x;
            }
            var output = await Task.Run(() =>
            {
                return Json(_Project.ID);
            });
            return output;
        }
        [HttpPut("{GUID}")]
        public async Task<IActionResult> Put(Guid GUID, [FromBody]Infrastructure.ViewModels.ProjectInfo.Project Project)
        {
            if (!ModelState.IsValid)
            {
                var so = await Task.Run(() =>
                {
                    return BadRequest();
                });
                return so;
            }
            // The active replan is looked up before the null check. The ?. makes it null when the
            // project is missing, so that case still reaches the 400 below.
            var _Project = _unitofWork.ProjectExtend.GetByGUID(GUID);
            //--------------پلن فعال
            var _ProjectReplan = _Project?
                .ProjectReplans
                .Where(x => x.isActive == true)
                .FirstOrDefault();
            // A new actual start later than the active replan's StartDate is rejected with a
            // message; with no active replan, any start is accepted. For example, a replan
            // starting 1 March and a new start of 5 March gives 400.
            if (_ProjectReplan != null && Project.ProjectActualStart > _ProjectReplan.StartDate)
            {
                var r = await Task.Run(() =>
                {
                    return BadRequest("تاریخ پروژه نمیتواند از تاریخ پلن فعال کوچکتر باشد");
                });
                return r;
            }

            if (_Project == null)
            {
                var x = await Task.Run(() =>
                {
                    return BadRequest();
                });
                return x;
            }
            // AutoMapper copies the view model onto the loaded entity, and afterwards the GUID is
            // reset from the route so that a GUID in the body cannot change it.
            _mapper.Map(Project, _Project);
            // The Shamsi start is recomputed only when a start date is present; otherwise it keeps
            // whatever the mapper wrote.
            if (_Project.ProjectActualStart.HasValue)
            {
                _Project.ProjectActualShamsiStart = PMIS.Infrastructure.MyType.CPersian(_Project.ProjectActualStart);
            }
            _Project.GUID = GUID;
            // The company columns follow the same rule as in Post: they take the view-model IDs,
            // and the entity's duplicate ID fields are cleared.
            _Project.ManagmentContractorCompanyID = Project.MCCompanyID;
            _Project.ClientCompanyID = Project.ExecutorNOCID;
            _Project.ContractorCompanyID = Project.ContractorID;
            _Project.MCCompanyID = null;
            _Project.ExecutorNOCID = null;
            _Project.ContractorID = null;
            // As in Post, a zero from Complete returns 400, and success returns the project ID.
            if (_unitofWork.Complete(true) == 0)
            {
                var x = await Task.Run(() =>
                {
                    return BadRequest();
                });
                return x;
            }
            var output = await Task.Run(() =>
            {
                return Json(_Project.ID);
            });
            return output;
        }

        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            var output = await Task.Run(() =>
            {
                return BadRequest();
            });
            return output;
        }
    }
}
