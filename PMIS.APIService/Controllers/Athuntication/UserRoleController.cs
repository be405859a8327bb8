/*
 * Lists, assigns and removes a user's roles, optionally scoped to projects. The list action
 * filters one query by the set fields, counts the matches, then orders by UserName and pages from
 * header values. Assignment resolves the user from a GUID and queues a record per role, or per
 * role and project pair, that CheckForExist reports absent. It saves the batch with one Complete
 * call, and delete removes one record by numeric ID.
 */
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PMIS.APIService.HelperClass;
using PMIS.Domain.Repository;
using PMIS.Infrastructure.ViewModels.Athuntication.UserRole;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PMIS.APIService.Controllers.Athuntication
{
    [Authorize]
    [Route("api/[controller]")]
    [ApiController]
    [EnableCors("PMISPolicy")]
    public class UserRoleController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;
        public UserRoleController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        [HttpPost("GetAllUserRole/")]
        public async Task<IActionResult> GetAllUserRole(FilterUserRole FilterUserRole, [FromHeader] HeaderHelper HeaderHelper)
        {
            IQueryable<UserRole> _UserRole = _unitofWork.UserRoleExtend.GetAll();

            // The UserID filter is a substring match on UserName; RoleID filters on any non-zero
            // value, SoftwareID only on positive ones.
            if (FilterUserRole.UserID != null && FilterUserRole.UserID.Length > 0)
                _UserRole = _UserRole.Where(w => w.UserName.Contains(FilterUserRole.UserID));
            if (FilterUserRole.RoleID != null && FilterUserRole.RoleID != 0)
                _UserRole = _UserRole.Where(w => w.RoleID == FilterUserRole.RoleID);
            if (FilterUserRole.SoftwareID != null && FilterUserRole.SoftwareID > 0)
                _UserRole = _UserRole.Where(w => w.SoftwareID == FilterUserRole.SoftwareID);

            // TotalCount is taken before paging: 12 matches with pageSize 5 and TakeIndex 10
            // return 2 rows and a TotalCount of 12, and a pageSize of zero or less returns all
            // rows.
            int TotalCount = _UserRole.Count();
            _UserRole = _UserRole.OrderBy(o => o.UserName).AsQueryable();
            if (HeaderHelper.pageSize > 0)
                _UserRole = _UserRole.Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);

            List<UserRole> Payload = _UserRole.ToList();
            var retJson = await Task.Run(() => Json(new
            {
                Payload = Payload.ToList(),
                TotalCount
            }));
            return retJson;
        }


        [HttpPost]
        public async Task<IActionResult> Post([FromBody] NewUserRole _NewUserRole)
        {
            if (!ModelState.IsValid)
            {
                var response1 = await Task.Run(() => BadRequest());
                return response1;
            }

            List<Domain.Entities.Athuntication.UserRole> newItems = new List<Domain.Entities.Athuntication.UserRole>();
            // The numeric user ID from the GUID lookup is stored on each queued record and
            // returned on success.
            var UserID = _unitofWork.UserExtend.GetByGUID(_NewUserRole.UserGUID).ID;
            foreach (var Role in _NewUserRole.RoleIDs)
            {
                // A null or empty ProjectGUIDs list gives one user-wide record per absent role;
                // otherwise each role is paired with each project, so 3 roles and 2 projects queue
                // up to 6.
                if (_NewUserRole.ProjectGUIDs != null && _NewUserRole.ProjectGUIDs.Count > 0)
                {
                    foreach (var ProjectGUID in _NewUserRole.ProjectGUIDs)
                    {
                        if (!_unitofWork.UserRoleExtend.CheckForExist(UserID, Role, ProjectGUID))
                        {
                            var ProjectID = _unitofWork.ProjectExtend.GetByGUID(ProjectGUID).ID;
                            // DeleteExistingRole is called before queuing, once per new pair, with
                            // true in this project branch and false in the user-wide one.
                            _unitofWork.UserRoleExtend.DeleteExistingRole(UserID, Role, true);
                            newItems.Add(new Domain.Entities.Athuntication.UserRole
                            {
                                RoleID = Role,
                                ProjectID = ProjectID,
                                UserID = UserID
                            });
                        }
                    }
                }
                else if (!_unitofWork.UserRoleExtend.CheckForExist(UserID, Role))
                {
                    _unitofWork.UserRoleExtend.DeleteExistingRole(UserID, Role, false);
                    newItems.Add(new Domain.Entities.Athuntication.UserRole
                    {
                        RoleID = Role,
                        UserID = UserID
                    });
                }
            }
            // Records go to the repository only after the loop, so later existence checks in the
            // same request don't see them.
            _unitofWork.UserRoles.AddRange(newItems);

            // Zero from Complete is answered with BadRequest.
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
            // The role record is fetched by primary key and removed, and its ID is returned once
            // Complete reports a non-zero result.
            var UserRole = _unitofWork.UserRoles.Get(ID);
            _unitofWork.UserRoles.Remove(UserRole);

            if (_unitofWork.Complete(true) == 0)
            {
                var response1 = await Task.Run(() => BadRequest());
                return response1;
            }

            var response = await Task.Run(() => Ok(UserRole.ID));
            return response;
        }
    }
}
