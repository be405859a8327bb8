/*
 * Lists, grants and removes a user's access to whole software products. The list action filters by
 * user name text and SoftwareID and counts matches before ordering by UserName and paging from
 * header values. The create action rejects a Guid.Empty UserGUID, resolves the user and queues one
 * record for each software ID not yet linked to that user. It saves them with one Complete call,
 * and delete removes one record by numeric ID.
 */
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PMIS.APIService.HelperClass;
using PMIS.Domain.Repository;
using PMIS.Infrastructure.ViewModels.Athuntication.UserSoftware;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PMIS.APIService.Controllers.Athuntication
{
    [Authorize]
    [Route("api/[controller]")]
    [ApiController]
    [EnableCors("PMISPolicy")]
    public class UserSoftwareController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;
        public UserSoftwareController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        [HttpPost("GetAllUserSoftware/")]
        public async Task<IActionResult> GetAllUserSoftware(FilterUserSoftware FilterUserSoftware, [FromHeader] HeaderHelper HeaderHelper)
        {
            IQueryable<UserSoftware> _UserSoftware = _unitofWork.UserSoftwareExtend.GetAll();

            // UserID text is matched as a substring of UserName.
            if (FilterUserSoftware.UserID != null && FilterUserSoftware.UserID.Length > 0)
                _UserSoftware = _UserSoftware.Where(w => w.UserName.Contains(FilterUserSoftware.UserID));
            // Any non-zero SoftwareID narrows the query to that software.
            if (FilterUserSoftware.SoftwareID != null && FilterUserSoftware.SoftwareID != 0)
                _UserSoftware = _UserSoftware.Where(w => w.SoftwareID == FilterUserSoftware.SoftwareID);
            if (FilterUserSoftware.SoftwareID != null && FilterUserSoftware.SoftwareID > 0)
                _UserSoftware = _UserSoftware.Where(w => w.SoftwareID == FilterUserSoftware.SoftwareID);

            // TotalCount counts all filtered rows before paging: with pageSize 10 and TakeIndex 0
            // a 25-row match returns 10 rows and a TotalCount of 25, and a pageSize of zero or
            // less returns all 25.
            int TotalCount = _UserSoftware.Count();
            _UserSoftware = _UserSoftware.OrderBy(o => o.UserName).AsQueryable();
            if (HeaderHelper.pageSize > 0)
                _UserSoftware = _UserSoftware.Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);

            List<UserSoftware> Payload = _UserSoftware.ToList();
            var retJson = await Task.Run(() => Json(new
            {
                Payload,
                TotalCount
            }));
            return retJson;
        }


        [HttpPost]
        public async Task<IActionResult> Post([FromBody] NewUserSoftware _NewUserSoftware)
        {
            // A Guid.Empty UserGUID is rejected before any lookup, alongside model-state failures.
            if (!ModelState.IsValid || _NewUserSoftware.UserGUID == System.Guid.Empty)
            {
                var response1 = await Task.Run(() => BadRequest());
                return response1;
            }

            List<Domain.Entities.Athuntication.UserSoftware> newItems = new List<Domain.Entities.Athuntication.UserSoftware>();
            var UserID = _unitofWork.UserExtend.GetByGUID(_NewUserSoftware.UserGUID).ID;

            // Unlike roles and operations, there is no project scope and no deletion step: a
            // software ID is simply skipped if CheckForExist finds it already linked to the user.
            foreach (var Software in _NewUserSoftware.SoftwareIDs)
            {
                if (!_unitofWork.UserSoftwareExtend.CheckForExist(UserID, Software))
                {
                    newItems.Add(new Domain.Entities.Athuntication.UserSoftware
                    {
                        SoftwareID = Software,
                        UserID = UserID
                    });
                }
            }
            // Queued records enter the repository only here, so a software ID repeated in the
            // request is checked against stored links only, not against earlier items in newItems.
            _unitofWork.UserSoftwares.AddRange(newItems);

            // Complete returning zero yields BadRequest; otherwise the internal user ID is
            // returned.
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
            // Fetches the link by primary key, removes it and returns its ID after a non-zero
            // Complete.
            var UserSoftware = _unitofWork.UserSoftwares.Get(ID);
            _unitofWork.UserSoftwares.Remove(UserSoftware);

            if (_unitofWork.Complete(true) == 0)
            {
                var response1 = await Task.Run(() => BadRequest());
                return response1;
            }

            var response = await Task.Run(() => Ok(UserSoftware.ID));
            return response;
        }
    }
}
