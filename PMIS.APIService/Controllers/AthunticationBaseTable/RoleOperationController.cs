/*
 * Manages links between roles and software operations through authorized HTTP endpoints that list,
 * bulk-create and delete them. Listing filters the extended role-operation query by role,
 * operation and software, counts the matches, orders by role name, then pages by header values.
 * Creation takes lists of operation IDs and role IDs and adds a link for each pair not already
 * stored. All new links are committed together with one Complete(true) call. Deletion removes a
 * single link by ID.
 */
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PMIS.APIService.HelperClass;
using PMIS.Domain.Entities.Athuntication.AthunticationBaseTable;
using PMIS.Domain.Repository;
using PMIS.Infrastructure;
using PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.Role;
using PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.RoleOperation;
using PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareOperation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace PMIS.APIService.Controllers.AthunticationBaseTable
{
    [Authorize]
    [Route("api/[controller]")]
    [ApiController]
    [EnableCors("PMISPolicy")]
    public class RoleOperationController : Controller
    {
        /// <summary>
        /// Every action uses this unit of work; Post stages its whole batch on it before a single
        /// commit.
        /// </summary>
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;
        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="RoleOperationController"/> class.
        /// </summary>
        /// <param name="mapper">Mapper</param>
        /// <param name="unitOfWork">Unit of work</param>
        /// <param name="httpContextAccessor">HttpContext Accessor</param>
        public RoleOperationController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }
        #endregion constructor

        #region Methods
        /// <summary>
        /// select all Role Permission by specified filter
        /// </summary>
        /// <param name="FilterRoleOperation"></param>
        /// <returns></returns>
        [HttpPost("GetAllRoleOperation/")]
        public async Task<IActionResult> GetAllRoleOperation(FilterRoleOperation FilterRoleOperation, [FromHeader] HeaderHelper HeaderHelper)
        {
            var RoleOperation = _unitofWork.RoleOperationExtend.GetAll();
            // RoleID and SoftwareID filter only when they are positive.
            if (FilterRoleOperation.RoleID != null && FilterRoleOperation.RoleID > 0)
            {
                RoleOperation = RoleOperation.Where(w => w.RoleID == FilterRoleOperation.RoleID);
            }
            // SoftwareOperationID is skipped only when it is null or zero, so a negative value
            // still filters.
            if (FilterRoleOperation.SoftwareOperationID != null && FilterRoleOperation.SoftwareOperationID != 0)
            {
                RoleOperation = RoleOperation.Where(w => w.SoftwareOperationID == FilterRoleOperation.SoftwareOperationID);
            }
            if (FilterRoleOperation.SoftwareID != null && FilterRoleOperation.SoftwareID > 0)
            {
                RoleOperation = RoleOperation.Where(w => w.SoftwareID == FilterRoleOperation.SoftwareID);
            }

            // Counted before paging so TotalCount covers all filtered links, not just the returned
            // page.
            var TotalCount = RoleOperation.Count();

            // Ordering is applied before Skip/Take so paging follows role-name order.
            RoleOperation = RoleOperation.OrderBy(o =>o.RoleName).AsQueryable();

            // A pageSize of zero or less returns every matching link.
            if (HeaderHelper.pageSize > 0)
            {
                RoleOperation = RoleOperation.Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }

            var Payload = RoleOperation.ToList();

            JsonResult result = await Task.Run(() => Json(new { Payload = Payload, TotalCount = TotalCount }));
            return result;
        }


        /// <summary>
        /// This method will call when we want to add a data
        /// </summary>
        /// <param name="_NewRoleOperation"> NewRoleOperation model</param>
        /// <returns></returns>
        [HttpPost]
        public async Task<IActionResult> Post([FromBody] NewRoleOperation _NewRoleOperation)
        {
            if (ModelState == null || !ModelState.IsValid)
            {
                BadRequestResult br_result = await Task.Run(() => BadRequest());
                return br_result;
            }
            // Collects the new links so they can all be added in one AddRange and saved together.
            List<Domain.Entities.Athuntication.AthunticationBaseTable.RoleOperation> AllRoleOperations = new List<Domain.Entities.Athuntication.AthunticationBaseTable.RoleOperation>();
            // Builds the cross product of the two lists, e.g. 2 operation IDs and 3 role IDs give
            // 6 candidate pairs.
            foreach (var SoftwareOperationID in _NewRoleOperation.SoftwareOperationIDs)
            {
                foreach (var RoleID in _NewRoleOperation.RoleIDs)
                {
                    // Each pair is checked against stored links, and only pairs not found are
                    // added.
                    if (!_unitofWork.RoleOperationExtend.CheckForExist(RoleID, SoftwareOperationID))
                    {
                        AllRoleOperations.Add(new Domain.Entities.Athuntication.AthunticationBaseTable.RoleOperation()
                        {
                            SoftwareOperationID = SoftwareOperationID,
                            RoleID = RoleID
                        });
                    }
                }
            }
            // The whole batch is added at once and committed by a single Complete call below.
            _unitofWork.RoleOperations.AddRange(AllRoleOperations);
            if (_unitofWork.Complete(true) == 0)
            {
                BadRequestResult br_resultt = await Task.Run(() => BadRequest());
                return br_resultt;
            }
            // Returns the constant 1 rather than IDs, because one request can create many links.
            OkObjectResult result = await Task.Run(() => Ok(1));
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
            // Unlike the other Delete actions shown, this one has no guard for ID 0; the ID goes
            // through MyType.CInt before lookup.
            var RoleOperation = _unitofWork.RoleOperations.Get(MyType.CInt(ID));
            _unitofWork.RoleOperations.Remove(RoleOperation);
            if (_unitofWork.Complete(true) == 0)
            {
                BadRequestResult br_resultt = await Task.Run(() => BadRequest());
                return br_resultt;
            }
            // The removed link's ID is returned to the caller.
            OkObjectResult result = await Task.Run(() => Ok(RoleOperation.ID));
            return result;
        }
        
        #endregion
    }
}
