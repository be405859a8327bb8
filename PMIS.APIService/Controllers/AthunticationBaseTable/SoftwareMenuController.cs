/*
 * Serves an authorized HTTP API over software menu records and over the roles linked to each menu.
 * The listing, read, create, update and delete actions share one pattern: query or stage through
 * the unit of work, commit with Complete(true), and answer 400 when that returns zero. Menu reads
 * come back already in view-model form from the extended repository, while writes map view models
 * onto entities with AutoMapper. The two role actions read a menu's linked role IDs for one
 * software, and replace that set while leaving links to roles of other software in place.
 */
using AutoMapper;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using PMIS.Domain.Repository;
using PMIS.APIService.HelperClass;
using PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareMenu;
using PMIS.Domain.Entities.Athuntication.AthunticationBaseTable;
using PMIS.Domain.Entities.Athuntication;
using System.Collections.Generic;
using PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.RoleSoftwareMenu;

namespace PMIS.APIService.Controllers.AthunticationBaseTable
{
    [Authorize]
    [Route("api/[controller]")]
    [ApiController]
    [EnableCors("PMISPolicy")]
    public class SoftwareMenuController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;


        public SoftwareMenuController(IMapper mapper
                       , IUnitOfWork unitOfWork
                       , IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }


        /// <summary>
        /// Filters, counts, sorts and then pages. TotalCount is taken before paging, so it counts
        /// every match rather than just the page returned.
        /// </summary>
        [HttpPost("GetAll")]
        public async Task<IActionResult> GetAll([FromBody] FilterSoftwareMenu FilterSoftwareMenu
                                              , [FromHeader] HeaderHelper HeaderHelper)
        {
            var _SoftwareMenus = _unitofWork.SoftwareMenuExtend.GetAll();

            // A null or empty name, or a null or non-positive SoftwareID, leaves that filter off.
            if (FilterSoftwareMenu.SoftwareMenuName != null && FilterSoftwareMenu.SoftwareMenuName.Length > 0)
                _SoftwareMenus = _SoftwareMenus.Where(w => w.Name.Contains(FilterSoftwareMenu.SoftwareMenuName));

            if (FilterSoftwareMenu.SoftwareID != null && FilterSoftwareMenu.SoftwareID > 0)
                _SoftwareMenus = _SoftwareMenus.Where(w => w.SoftwareID == FilterSoftwareMenu.SoftwareID);


            int TotalCount = _SoftwareMenus.Count();
            // SortedItem is the primary key of the order, so it sets the display order. Software
            // name and menu name only break ties.
            _SoftwareMenus = _SoftwareMenus.OrderBy(o => o.SortedItem).ThenBy(o => o.SoftwareName).ThenBy(o => o.Name).AsQueryable();

            // Skip drops TakeIndex rows and Take keeps pageSize rows. For example, TakeIndex 0
            // with pageSize 25 gives the first 25 menus. A pageSize of zero or less returns them
            // all.
            if (HeaderHelper.pageSize > 0)
                _SoftwareMenus = _SoftwareMenus
                   .Skip(HeaderHelper.TakeIndex)
                   .Take(HeaderHelper.pageSize);


            var Payload = _SoftwareMenus.ToList();


            var result = await Task.Run(() =>
            Json(new
            {
                Payload,
                TotalCount
            }));
            return result;
        }

        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            // There is no mapping step here, because the extended repository already returns the
            // view-model type.
            PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareMenu.SoftwareMenu _SoftwareMenu = _unitofWork.SoftwareMenuExtend.Get(ID);
            var result = await Task.Run(() => Json(_SoftwareMenu));
            return result;
        }


        [HttpPost]
        public async Task<IActionResult> Post([FromBody] PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareMenu.SoftwareMenu SoftwareMenu)
        {
            if (!ModelState.IsValid)
            {
                var _result = await Task.Run(() => BadRequest());
                return _result;
            }

            // The incoming view model becomes a new entity, and it is staged for insert before
            // Complete commits it.
            PMIS.Domain.Entities.Athuntication.AthunticationBaseTable.SoftwareMenu _SoftwareMenu = _mapper.Map<PMIS.Domain.Entities.Athuntication.AthunticationBaseTable.SoftwareMenu>(SoftwareMenu);
            _unitofWork.SoftwareMenus.Add(_SoftwareMenu);
            if (_unitofWork.Complete(true) == 0)
            {
                var _result = await Task.Run(() => BadRequest());
                return _result;
            }
            var result = await Task.Run(() => Ok(_SoftwareMenu.ID));
            return result;
        }

        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody] PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareMenu.SoftwareMenu SoftwareMenu)
        {
            if (!ModelState.IsValid)
            {
                var _result = await Task.Run(() => BadRequest());
                return _result;
            }

            PMIS.Domain.Entities.Athuntication.AthunticationBaseTable.SoftwareMenu _SoftwareMenu = _unitofWork.SoftwareMenus.Get(ID);
            // Overwrites the loaded entity's fields in place, so the route ID selects the row that
            // Complete updates.
            _mapper.Map(SoftwareMenu, _SoftwareMenu);

            if (_unitofWork.Complete(true) == 0)
            {
                var _result = await Task.Run(() => BadRequest());
                return _result;
            }

            var result = await Task.Run(() => Ok(_SoftwareMenu.ID));

            return result;
        }

        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // An ID of 0 is rejected before the menu is looked up.
            if (ID == 0)
            {
                var _result = await Task.Run(() => BadRequest());
                return _result;
            }

            PMIS.Domain.Entities.Athuntication.AthunticationBaseTable.SoftwareMenu SoftwareMenu = _unitofWork.SoftwareMenus.Get(ID);
            _unitofWork.SoftwareMenus.Remove(SoftwareMenu);

            if (_unitofWork.Complete(true) == 0)
            {
                var _result = await Task.Run(() => BadRequest());
                return _result;
            }


            var result = await Task.Run(() => Ok(SoftwareMenu.ID));
            return result;
        }


        [HttpGet("RoleSoftwareMenu/{SoftwareMenuID}/{SoftwareID}")]
        public async Task<IActionResult> RoleSoftwareMenus(int SoftwareMenuID, int SoftwareID)
        {
            // Returns the list of IDs that the extended repository computes for this menu and
            // software pair. The client receives it as a bare JSON array.
            List<int> _AllRoleSoftwareMenu = _unitofWork.SoftwareMenuExtend.GetRoleSoftwareMenus(SoftwareMenuID, SoftwareID);
            var result = await Task.Run(() => Json(_AllRoleSoftwareMenu));
            return result;
        }

        /// <summary>
        /// Replaces the set of roles linked to a menu, for one software only. Links to roles of
        /// that software are dropped, and one link is added for each requested RoleID. Everything
        /// is committed by a single Complete.
        /// </summary>
        [HttpPost("ChangeRoleSoftwareMenu")]
        public async Task<IActionResult> RoleSoftwareMenus([FromBody] PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.RoleSoftwareMenu.RoleSoftwareMenu _RoleSoftwareMenu)
        {
            User _User = _unitofWork.UserExtend.GetByGUID(_RoleSoftwareMenu.UserGUID);
            PMIS.Domain.Entities.Athuntication.AthunticationBaseTable.SoftwareMenu _SoftwareMenu = _unitofWork.SoftwareMenus.Get(_RoleSoftwareMenu.SoftwareMenuID);

            // Keeps only the links whose role belongs to a different software. For example, a menu
            // linked to role 1 of software 5 and role 2 of software 7 keeps role 2 when SoftwareID
            // is 5; with RoleIDs 3 and 4 it ends linked to roles 2, 3 and 4.
            if (_SoftwareMenu.RoleSoftwareMenus != null)
                _SoftwareMenu.RoleSoftwareMenus = _SoftwareMenu.RoleSoftwareMenus.Where(w => w.Role.SoftwareID != _RoleSoftwareMenu.SoftwareID).ToList();

            foreach (int RoleID in _RoleSoftwareMenu.RoleIDs)
            {
                // Each RoleID is looked up so that the new link holds the role entity itself.
                Role _Role = _unitofWork.Roles.Get(RoleID);

                // Only the Role is set on the new link. Adding the link to this menu's collection
                // is what ties it to the menu.
                Domain.Entities.Athuntication.AthunticationBaseTable.RoleSoftwareMenu _RoleSoftwareForm = new Domain.Entities.Athuntication.AthunticationBaseTable.RoleSoftwareMenu();
                _RoleSoftwareForm.Role = _Role;
                _SoftwareMenu.RoleSoftwareMenus.Add(_RoleSoftwareForm);
            }

            _unitofWork.Complete(true);

            var result = await Task.Run(() => Ok());
            return result;
        }
    }
}
