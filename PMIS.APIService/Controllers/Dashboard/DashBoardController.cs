/*
 * Serves dashboard data to authenticated callers by passing route values to repositories reached
 * through the shared unit of work and returning the results as JSON. Each working action reads the
 * user GUID from the signed-in principal, not from the request. Actions that take a Shamsi date
 * expect '*' in place of '/' and convert it back before querying. The repository calls run
 * synchronously, and Task.Run only wraps building the response.
 */
using System;
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using PMIS.Domain.Entities.WeeklyReport;
using PMIS.APIService.HelperClass;
using PMIS.Domain.Repository;
using PMIS.Infrastructure.ViewModels.General;
using System.Threading.Tasks;
using PMIS.Domain.Entities.Athuntication;
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.WeeklyReport;

namespace PMIS.APIService.Controllers.Dashboard
{
    /// <summary>
    /// Every action needs an authenticated user; the route resolves to api/Dashboard and
    /// cross-origin calls follow the "PMISPolicy" CORS policy.
    /// </summary>
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class DashboardController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;

        public DashboardController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        [HttpGet]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {

            // This action always answers 400 with a fixed body, whatever header values are bound.
            return await Task.Run(() => BadRequest(":("));
        }

        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {
            return await Task.Run(() => BadRequest());
        }

        [HttpGet("GetEffectiveDate")]
        public async Task<IActionResult> GetEffectiveDate()
        {
            // The flag is passed through unchanged and the repository result is serialized as is.
            var _data = _unitofWork.ProjectReportExtend.GetAllEffectiveDate(true);
            return await Task.Run(() => Json(_data));
        }

        /// <summary>
        /// The date travels as one path segment, so its slashes are sent as '*'; for example
        /// "1402*05*10" becomes "1402/05/10" before the query.
        /// </summary>
        [HttpGet("GetAllWeeklyReportSummery/{UserGUID}/{ProjectPortfolioID}/{EffectiveShamsiDate}")]
        public async Task<IActionResult> GetAllWeeklyReportSummery(Guid UserGUID, int ProjectPortfolioID, string EffectiveShamsiDate)
        {
            // A portfolio ID of 0, including a segment that binds to 0, is rejected with 400
            // before any repository work.
            if (ProjectPortfolioID == 0)
            {
                return await Task.Run(() => BadRequest());
            }

            var _WeeklyReportSummeries = _unitofWork.WeeklyReportExtend.GetAllWeeklyReportSummery(HttpContext.User.GetUserGUID(), ProjectPortfolioID, EffectiveShamsiDate.Replace("*", "/"));
            return await Task.Run(() => Json(_WeeklyReportSummeries));
        }

        [HttpGet("ProducePercent/{ProjectGUID}/{isWBS}")]
        public async Task<IActionResult> ProducePercent(Guid ProjectGUID, Boolean isWBS)
        {
            // isWBS is bound from the route as true or false and forwarded unchanged to the
            // percent calculation.
            var ProductPercent=   _unitofWork.ProjectExtend.GetProjectPercent(ProjectGUID, isWBS);
            return await Task.Run(() => Json(ProductPercent));
        }

        [HttpGet("GetAllSPIValue/{ProjectPortfolioID}/{UserGUID}/{EffectiveShamsiDate}")]
        public async Task<IActionResult> GetAllSPIValue(int ProjectPortfolioID, Guid UserGUID, string EffectiveShamsiDate)
        {
            // The SPI result is a decimal and is returned as a bare JSON number.
            decimal _Result = _unitofWork.WeeklyReportExtend.GetSPIValue(ProjectPortfolioID, HttpContext.User.GetUserGUID(), EffectiveShamsiDate.Replace("*","/"));
            return await Task.Run(() => Json(_Result));
        }

   
    }
}
