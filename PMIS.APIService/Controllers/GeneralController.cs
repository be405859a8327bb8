/*
 * Serves an authenticated API endpoint that returns the server's current date, formatted as a
 * Persian date string, as JSON.
 */
using System;
using System.Threading.Tasks;
using PersianDateTime.Core;
using AutoMapper;
using System.Security.Claims;
using PMIS.Domain.Repository;
using PMIS.Domain.Entities;
using PMIS.Infrastructure;
using Microsoft.AspNetCore.Http;
using PMIS.APIService.HelperClass;
using Microsoft.IdentityModel.Tokens;
using Microsoft.AspNetCore.Hosting;
using Microsoft.EntityFrameworkCore;
using PMIS.APIService.HelperClass.xls;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;

namespace PMIS.APIService.Controllers
{
    /// <summary>
    /// Every action requires an authenticated user and answers cross-origin calls under the
    /// PMISPolicy CORS policy.
    /// </summary>
    [Authorize()]
    [Route("api/[controller]")]
    [ApiController]
    [EnableCors("PMISPolicy")]
    public class GeneralController : Controller
    {
        #region Constructor
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;
        public GeneralController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }
        #endregion
        #region Common Method      
        [HttpGet("GetDate/")]
        public async Task<IActionResult> GetDate()
        {
            // Task.Run only moves the formatting off the request thread so the action can be
            // awaited. The date comes from DateTime.Now, so it follows the server's local time
            // zone, not the caller's.
            return await Task.Run(() => Json(DateTime.Now.ToPersianDateString()));
        }
        #endregion
        #region Common Store Procedure
        #endregion
    }
}
