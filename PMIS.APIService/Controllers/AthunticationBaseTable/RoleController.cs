/*
 * Serves authorized HTTP endpoints that list, read, create, update and delete roles, with every
 * action subject to the "PMISPolicy" CORS policy. Reads build a LINQ query from a unit-of-work
 * repository, apply optional filters, count the matches, then sort and page before running the
 * query. Writes map between the Role view model and the domain Role entity and stage the change on
 * the shared unit of work. They then call Complete(true), returning the entity's ID on success or
 * 400 when Complete yields zero.
 */
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using PMIS.APIService.HelperClass;
using PMIS.Domain.Repository;
using PMIS.Infrastructure;
using PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.Role;
using PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.RoleOperation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Claims;
using System.Threading.Tasks;

namespace PMIS.APIService.Controllers.AthunticationBaseTable
{
    [Authorize]
    [Route("api/[controller]")]
    [ApiController]
    [EnableCors("PMISPolicy")]
    public class RoleController : Controller
    {
        /// <summary>
        /// Shared by every action; each write stages its change on a repository and then commits
        /// through Complete(true) on this same object.
        /// </summary>
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;
        public RoleController(IMapper mapper,IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        #region GetDataMethods

        /// <summary>
        /// POST is used so the filter can travel in the body, while paging values come from the
        /// request headers.
        /// </summary>
        [HttpPost("GetAll")]
        public async Task<IActionResult> GetAll([FromBody] FilterRole FilterRole, [FromHeader] HeaderHelper HeaderHelper)
        {
            // The query is only composed here; the optional filters below add Where clauses, and
            // nothing runs until Count or ToList.
            var AllRole = _unitofWork.RoleExtend.GetAll();
            // A null or empty RoleName skips this filter; otherwise any role whose name contains
            // the text as a substring matches.
            if (FilterRole.RoleName != null && FilterRole.RoleName.Length > 0)
            {
                AllRole = AllRole.Where(w => w.Name.Contains(FilterRole.RoleName));
            }
            // A null, zero or negative SoftwareID means no software filter.
            if (FilterRole.SoftwareID != null && FilterRole.SoftwareID > 0)
            {
                AllRole = AllRole.Where(w => w.SoftwareID == FilterRole.SoftwareID);
            }
            // Counted after filtering but before paging, so the client gets the full match count,
            // e.g. 45 matches with pageSize 10 gives TotalCount 45 and at most 10 rows.
            var TotalCount = AllRole.Count();
            // Sorting by software name, then role name, comes before Skip/Take so each page is cut
            // from one fixed order.
            AllRole = AllRole.OrderBy(o => o.SoftwareName).ThenBy(o => o.Name).AsQueryable();
            // A pageSize of zero or less returns every matching row unpaged.
            if (HeaderHelper.pageSize > 0)
            {
                AllRole = AllRole.Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }
            var Payload = AllRole.ToList();
            JsonResult result = await Task.Run(() => Json(new { Payload = Payload, TotalCount = TotalCount }));
            return result;
        }

        /// <summary>
        /// select all role by specified SoftwareID
        /// </summary>
        /// <param name="SoftwareID"></param>
        /// <returns></returns>
        [HttpGet("GetBySoftware/{SoftwareID}")]
        public async Task<IActionResult> GetBySoftware(long SoftwareID)
        {
            // Reads from the Roles repository rather than RoleExtend, and the SoftwareID filter is
            // applied as given, so zero is not treated as "all".
            var AllRole = _unitofWork.Roles.GetAll(0, 0, null);
            AllRole = AllRole.Where(w => w.SoftwareID == SoftwareID);
            var TotalCount = AllRole.Count();
            // Only ID and Name are projected, sorted by name with no paging, so TotalCount always
            // equals the payload length.
            var Payload = AllRole.Select(s => new { ID = s.ID, Name = s.Name }).OrderBy(o => o.Name).ToList();
            JsonResult result = await Task.Run(() => Json(new { Payload = Payload, TotalCount = TotalCount }));
            return result;
        }
    
        /// <summary>
        /// This method will call when we want to get one record by specified Id
        /// </summary>
        /// <param name="ID">specified id</param>
        /// <returns></returns>
        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(long ID)
        {
            // The long ID goes through MyType.CInt before lookup, and the entity is mapped to the
            // Role view model before it is serialized.
            var _Role = _unitofWork.Roles.Get(MyType.CInt(ID));
            var Role = _mapper.Map<Role>(_Role);
            JsonResult result = await Task.Run(() => Json(Role));
            return result;
        }
        #endregion

        #region ManageDataMethods
        /// <summary>
        /// This method will call when we want to add a data
        /// </summary>
        /// <param name="Role"> Role model</param>
        /// <returns></returns>
        [HttpPost]
        public async Task<IActionResult> Post([FromBody] Role Role)
        {
            if (ModelState == null || !ModelState.IsValid)
            {
                BadRequestResult br_result = await Task.Run(() => BadRequest());
                return br_result;
            }
            // A new domain entity is built from the posted view model; its ID is read only after
            // Complete has run.
            var _Role = _mapper.Map<Domain.Entities.Athuntication.AthunticationBaseTable.Role>(Role);
            _unitofWork.Roles.Add(_Role);
            // A zero result from Complete is treated as a failed save and answered with 400.
            if (_unitofWork.Complete(true) == 0)
            {
                BadRequestResult br_resultt = await Task.Run(() => BadRequest());
                return br_resultt;
            }
            OkObjectResult result = await Task.Run(() => Ok(_Role.ID));
            return result;
        }

        /// <summary>
        /// This method will call when we want to modify a data 
        /// </summary>
        /// <param name="ID">specified id</param>
        /// <param name="Role">Role model</param>
        /// <returns></returns>
        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(long ID, [FromBody] Role Role)
        {
            if (ModelState == null || !ModelState.IsValid)
            {
                BadRequestResult br_result = await Task.Run(() => BadRequest());
                return br_result;
            }
            // The mapper copies the posted values onto the loaded entity instead of creating a new
            // one, so Complete saves them to the existing record.
            var _Role = _unitofWork.Roles.Get(MyType.CInt(ID));
            _mapper.Map(Role, _Role);
            if (_unitofWork.Complete(true) == 0)
            {
                BadRequestResult br_resultt = await Task.Run(() => BadRequest());
                return br_resultt;
            }
            OkObjectResult result = await Task.Run(() => Ok(_Role.ID));
            return result;
        }

        /// <summary>
        /// This method will call when we want to delete a data by specified ID 
        /// </summary>
        /// <param name="ID">specified id</param>
        /// <returns></returns>
        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(long ID)
        {
            // ID 0 is rejected before any lookup or removal is attempted.
            if (ID == 0)
            {
                BadRequestResult br_result = await Task.Run(() => BadRequest());
                return br_result;
            }
            var Role = _unitofWork.Roles.Get(MyType.CInt(ID));
            _unitofWork.Roles.Remove(Role);
            if (_unitofWork.Complete(true) == 0)
            {
                BadRequestResult br_resultt = await Task.Run(() => BadRequest());
                return br_resultt;
            }
            // The removed entity's ID is echoed back so the caller can confirm which role was
            // deleted.
            OkObjectResult result = await Task.Run(() => Ok(Role.ID));
            return result;
        }
        #endregion
    }
}
