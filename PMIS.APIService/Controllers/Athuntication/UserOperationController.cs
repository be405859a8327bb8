/*
 * Lists, grants and removes a user's permissions on software operations. The list action narrows
 * one query by whichever filter fields are set, counts it, then orders by UserName and pages it
 * from header values. The create action resolves the user from a GUID. It queues a record for each
 * operation, or each operation and project pair, that CheckForExist reports absent, and saves them
 * with one Complete call. Delete removes one record by numeric ID.
 */
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PMIS.APIService.HelperClass;
using PMIS.Domain.Repository;
using PMIS.Infrastructure.ViewModels.Athuntication.UserOperation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PMIS.APIService.Controllers.Athuntication
{
    [Route("api/[controller]")]
    [ApiController]
    [EnableCors("PMISPolicy")]
    [Authorize]
    public class UserOperationController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;
        public UserOperationController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        [HttpPost("GetAllUserOperation/")]
        public async Task<IActionResult> GetAllUserOperation(FilterUserOperation FilterUserOperation, [FromHeader] HeaderHelper HeaderHelper)
        {
            IQueryable<UserOperation> _UserOperations = _unitofWork.UserOperationExtend.GetAll();

            // Filters apply only when set, and the UserID text is matched as a substring of
            // UserName, so "adm" also keeps "sysadmin".
            if (FilterUserOperation.UserID != null && FilterUserOperation.UserID.Length > 0)
                _UserOperations = _UserOperations.Where(w => w.UserName.Contains(FilterUserOperation.UserID));
            // Any non-zero SoftwareOperationID filters, negatives included, while SoftwareID and
            // SoftwareFormID filter only when positive.
            if (FilterUserOperation.SoftwareOperationID != null && FilterUserOperation.SoftwareOperationID != 0)
                _UserOperations = _UserOperations.Where(w => w.SoftwareOperationID == FilterUserOperation.SoftwareOperationID);
            if (FilterUserOperation.SoftwareID != null && FilterUserOperation.SoftwareID > 0)
                _UserOperations = _UserOperations.Where(w => w.SoftwareID == FilterUserOperation.SoftwareID);
            if (FilterUserOperation.SoftwareFormID != null && FilterUserOperation.SoftwareFormID > 0)
                _UserOperations = _UserOperations.Where(w => w.SoftwareFormID == FilterUserOperation.SoftwareFormID);

            // Counted before paging, so TotalCount is the full match count: 45 matches with
            // TakeIndex 40 and pageSize 20 give 5 Payload rows and a TotalCount of 45.
            int TotalCount = _UserOperations.Count();
            _UserOperations = _UserOperations.OrderBy(o => o.UserName).AsQueryable();
            // A pageSize of zero or less returns every filtered row.
            if (HeaderHelper.pageSize > 0)
                _UserOperations = _UserOperations.Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);

            List<UserOperation> Payload = _UserOperations.ToList();
            var retJson = await Task.Run(() => Json(new
            {
                Payload,
                TotalCount
            }));
            return retJson;
        }


        [HttpPost]
        public async Task<IActionResult> Post([FromBody] NewUserOperation _NewUserOperation)
        {
            if (!ModelState.IsValid)
            {
                var response1 = await Task.Run(() => BadRequest());
                return response1;
            }

            List<Domain.Entities.Athuntication.UserOperation> newItems = new List<Domain.Entities.Athuntication.UserOperation>();
            // Records hold the numeric user ID, so the GUID is resolved once and reused for every
            // record and for the response.
            var UserID = _unitofWork.UserExtend.GetByGUID(_NewUserOperation.UserGUID).ID;

            foreach (var SoftwareOperationID in _NewUserOperation.SoftwareOperationIDs)
            {
                // With project GUIDs there is one record per absent operation and project pair, so
                // 2 operations and 3 projects queue up to 6; without them there is one record per
                // operation with no ProjectID.
                if (_NewUserOperation.ProjectGUIDs != null && _NewUserOperation.ProjectGUIDs.Count > 0)
                {
                    foreach (var ProjectGUID in _NewUserOperation.ProjectGUIDs)
                    {
                        if (!_unitofWork.UserOperationExtend.CheckForExist(UserID, SoftwareOperationID, ProjectGUID))
                        {
                            var ProjectID = _unitofWork.ProjectExtend.GetByGUID(ProjectGUID).ID;
                            // DeleteExistingOperation runs before each record is queued, with true
                            // here in the project branch and false in the user-wide branch.
                            _unitofWork.UserOperationExtend.DeleteExistingOperation(UserID, SoftwareOperationID, true);
                            newItems.Add(new Domain.Entities.Athuntication.UserOperation
                            {
                                SoftwareOperationID = SoftwareOperationID,
                                UserID = UserID,
                                ProjectID = ProjectID,
                                Granted = _NewUserOperation.Granted
                            });
                        }
                    }
                }
                else if (!_unitofWork.UserOperationExtend.CheckForExist(UserID, SoftwareOperationID))
                {
                    _unitofWork.UserOperationExtend.DeleteExistingOperation(UserID, SoftwareOperationID, false);
                    newItems.Add(new Domain.Entities.Athuntication.UserOperation
                    {
                        SoftwareOperationID = SoftwareOperationID,
                        UserID = UserID,
                        Granted = _NewUserOperation.Granted
                    });
                }
            }
            // Nothing is added during the loop, so CheckForExist does not see records queued
            // earlier in this request; all are added here and saved by one Complete call.
            _unitofWork.UserOperations.AddRange(newItems);

            // A Complete result of zero becomes BadRequest; success returns the internal user ID
            // rather than any new record ID.
            if (_unitofWork.Complete(true) == 0)
            {
                var response1 = await Task.Run(() => BadRequest());
                return response1;
            }

            var response = await Task.Run(() => Ok(UserID));
            return response;
        }

        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // Loads the record by primary key and, once the removal is saved, answers with that
            // record's ID.
            var UserOperation = _unitofWork.UserOperations.Get(ID);
            _unitofWork.UserOperations.Remove(UserOperation);

            if (_unitofWork.Complete(true) == 0)
            {
                var response1 = await Task.Run(() => BadRequest());
                return response1;
            }

            var response = await Task.Run(() => Ok(UserOperation.ID));
            return response;
        }
    }
}
