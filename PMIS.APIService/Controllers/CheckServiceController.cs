/*
 * Provides health and maintenance endpoints. The anonymous Get checks that the database answers by
 * running two queries, and it returns the stored AppVersion or an error message, both with status
 * 200. The two authorized endpoints start recalculations through the unit of work's extension
 * repositories.
 */
using PMIS.Domain.Entities.BaseTable;
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PMIS.APIService.HelperClass;
using PMIS.Domain.Repository;
using PMIS.Infrastructure;
using PMIS.Infrastructure.ViewModels.BaseTable;
using System;
using System.Linq;
using System.Threading.Tasks;


namespace PMIS.APIService.Controllers
{
    /// <summary>
    /// There is no class-level [Authorize], so Get is open to any caller, while Get2 and
    /// CalcTimeBehind add their own attribute.
    /// </summary>
    [Route("checkservice")]
    [EnableCors("PMISPolicy")]
    public class CheckServiceController : Controller
    {

        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;

        public CheckServiceController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        [HttpGet]
        public async Task<IActionResult> Get([FromHeader]HeaderHelper HeaderHelper)
        {
            string AppVersion;
            try
            {
                var UserTypes = _unitofWork.UserTypes.GetAll(0,0);
                // Count() forces the query to run, so a database that cannot be reached ends up in
                // the catch block.
                int Count=UserTypes.Count();
                // When no AppVersion row exists, a fixed fallback text is shown instead.
                AppVersion = _unitofWork.PortalConfigs.GetAll(0, 0).Where(x => x.KeyParam == "AppVersion")?.FirstOrDefault()?.KeyValue??"?? :O ";
                
            }
            catch (Exception ex)
            {
                // Failures still return 200 with the exception message, so callers must read the
                // body to tell success from failure.
                return await Task.Run(() => Ok("Some error has been raised :( " + ex.Message));
            }
            // The time uses the server's local clock in 24-hour HH:mm form.
            return await Task.Run(() => Ok("Service has been start successfully :). Service version:" + AppVersion+" - "+DateTime.Now.ToString("HH:mm")));
        }


        [Authorize]
        [HttpGet("Get2")]
        public async Task<IActionResult> Get2([FromHeader] HeaderHelper HeaderHelper)
        {
           // Runs MakeWellDrillingPlanProgress for one fixed GUID, parsed by MyType.CGuid, with 0
           // as the second argument.
           _unitofWork.WellDrillingProgessExtend.MakeWellDrillingPlanProgress(MyType.CGuid("0515FE09-0D72-4D5F-9620-B6594D2091D7"),0);
            return await Task.Run(() => Ok("hello NONO"));
        }


        [Authorize]
        [HttpGet("CalcTimeBehind")]
        public async Task<IActionResult> CalcTimeBehind([FromHeader] HeaderHelper HeaderHelper)
        {
            // Only projects with an ID below 15 and more than one ProjectReplans entry are
            // recalculated.
            var ProjectCalcList = _unitofWork.Projects.GetAll(0, 0).Where(x => x.ID < 15 && x.ProjectReplans.Count>1);
            foreach (var item in ProjectCalcList)
            {
                // Each project runs Level1 and then Level2, each once with true and once with
                // false as the second argument. GUID.Value throws if a project's GUID is null.
                _unitofWork.ProjectPeriodPlanProgressExtend.InitializationTimeBehindLevel1(item.GUID.Value, true,false);
                _unitofWork.ProjectPeriodPlanProgressExtend.InitializationTimeBehindLevel1(item.GUID.Value, false, false);
                _unitofWork.ProjectPeriodPlanProgressExtend.InitializationTimeBehindLevel2(item.GUID.Value, true, false);
                _unitofWork.ProjectPeriodPlanProgressExtend.InitializationTimeBehindLevel2(item.GUID.Value, false, false);
            }
            return await Task.Run(() => Ok("hello NONO"));
        }
    }
}
