/*
 * Returns the stored value for a portal configuration key as JSON, and answers with the text "-1"
 * when no entry has that key or its value is null.
 */
using System;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PMIS.Domain.Repository;
using System.Linq;
using AutoMapper;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Cors;

namespace PMIS.APIService.Controllers.BaseTable
{
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class PortalConfigController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;

        public PortalConfigController(IMapper mapper,
         IUnitOfWork unitOfWork,
          IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        [HttpGet]
        [Route("GetConfigItem/{KeyParam}")]
        public async Task<IActionResult> GetConfigItem(string KeyParam)
        {

            var AllPortalConfig = _unitofWork.PortalConfigs.GetAll();
            // Takes the first entry whose KeyParam equals the route value exactly. A missing key,
            // or a match with a null KeyValue, both give "-1", so callers cannot tell these two
            // cases apart.
            var ReturnValue = (AllPortalConfig.Where(x => x.KeyParam == KeyParam).FirstOrDefault()?.KeyValue) ?? "-1";
            return await Task.Run(() => Json(ReturnValue));
        }



    }
}
