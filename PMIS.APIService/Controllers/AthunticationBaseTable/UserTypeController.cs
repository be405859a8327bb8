/*
 * Serves user types over HTTP: a paged list, three combo lists, a single record, and create,
 * update and delete. Each combo endpoint keeps only rows whose Version is not null; two of them
 * order by Version, and one of those also appends a fixed entry. Writes map between the view model
 * and the entity with AutoMapper, commit through Complete(true), and answer 400 when that returns
 * 0 or Ok with the ID otherwise.
 */
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PMIS.APIService.HelperClass;
using PMIS.Domain.Repository;
using PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.UserType;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PMIS.APIService.Controllers.AthunticationBaseTable
{
    [EnableCors("PMISPolicy")]
    [Authorize]
    [Route("api/[controller]")]
    [ApiController]
    public class UserTypeController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;

        public UserTypeController(IMapper mapper, IUnitOfWork unitOfWork,
                                            IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }
        [HttpGet]
        public async Task<IActionResult> Get([FromHeader]HeaderHelper HeaderHelper)
        {
            // The count and paging below run as Enumerable calls over what GetAll(0, 0) returns.
            IEnumerable<Domain.Entities.Athuntication.AthunticationBaseTable.UserType> all = _unitofWork.UserTypes.GetAll(0, 0);
            
            // The count is taken before paging, so it gives the total number of rows.
            int TotalCount = all.Count();

            // A pageSize of 0 or less returns all rows; otherwise TakeIndex rows are skipped and
            // pageSize rows are taken.
            if (HeaderHelper.pageSize > 0)
            {
                all = all.Skip(HeaderHelper.TakeIndex)
                     .Take(HeaderHelper.pageSize);
            }

            // Only the current page is mapped to the UserType view model.
            var AllUserType = _mapper.Map<List<UserType>>(all);
            var res = await Task.Run(() => Json(new { DataList = AllUserType, TotalCount }));
            return res;
        }

        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {

            // Rows with a null Version are filtered out before the (int) cast, so the cast never
            // meets a null.
            List<UserType> _UserType = _unitofWork.UserTypes.GetAll(0, 0).Where(w => w.Version != null).Select(s => new UserType() { ID = s.ID, Name = s.Name, Version = (int)s.Version })
                .OrderBy(w => w.Version).ToList();
            var res = await Task.Run(() => Json(_UserType));
            return res;

        }

        [HttpGet("GetForComboWithUserType2")]
        public async Task<IActionResult> GetForComboWithUserType2()
        {

            List<UserType> _UserType = _unitofWork.UserTypes.GetAll(0, 0).Where(w => w.Version != null).Select(s => new UserType() { ID = s.ID, Name = s.Name, Version = (int)s.Version })
                .OrderBy(w => w.Version).ToList();

            // The fixed entry is added after sorting, so it always comes last whatever its
            // Version. If the stored rows already include ID 2, the list holds that ID twice.
            _UserType.Add(new UserType() { ID = 2, Name = "معاونت مهندسی", Version = 1 });

            var res = await Task.Run(() => Json(_UserType));
            return res;

        }

        [HttpGet("GetForComboNoVersion")]
        public async Task<IActionResult> GetForComboNoVersion()
        {

            // Rows keep the order GetAll returns, because no OrderBy is applied here.
            List<UserTypeWithoutVerion> _UserType = _unitofWork.UserTypes.GetAll(0, 0).Where(w => w.Version != null).Select(s => new UserTypeWithoutVerion() { ID = s.ID, Name = s.Name })
                .ToList();
            var res = await Task.Run(() => Json(_UserType));
            return res;

        }

        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {

            var entity = _unitofWork.UserTypes.Get(ID);
            // Unlike the single-record read in SoftwareOperationController, the entity is mapped
            // to the view model before it is serialized.
            var UserType = _mapper.Map<UserType>(entity);
            var res = await Task.Run(() => Json(UserType));
            return res;

        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody]UserType UserType)
        {
            if (!ModelState.IsValid)
            {
                var err = await Task.Run(() => BadRequest());
                return err;
            }

            // The view model is mapped to a new entity, and _UserType.ID is read only after
            // Complete.
            var _UserType = _mapper.Map<Domain.Entities.Athuntication.AthunticationBaseTable.UserType>(UserType);
            _unitofWork.UserTypes.Add(_UserType);

            if (_unitofWork.Complete(true) == 0)
            {
                var err = await Task.Run(() => BadRequest());
                return err;
            }
            var resLast = await Task.Run(() => Ok(_UserType.ID));
            return resLast;
        }

        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody]UserType UserType)
        {
            if (!ModelState.IsValid)
            {
                var err = await Task.Run(() => BadRequest());
                return err;
            }

            // The existing entity is loaded by the route ID and overwritten in place from the
            // body.
            var _UserType = _unitofWork.UserTypes.Get(ID);
            _mapper.Map(UserType, _UserType);
            if (_unitofWork.Complete(true) == 0)
            {
                var err = await Task.Run(() => BadRequest());
                return err;
            }
            var resLast = await Task.Run(() => Ok(_UserType.ID));
            return resLast;
        }

        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // ID 0 is rejected before any lookup.
            if (ID == 0)
            {
                var err = await Task.Run(() => BadRequest());
                return err;
            }

            var UserType = _unitofWork.UserTypes.Get(ID);

            _unitofWork.UserTypes.Remove(UserType);

            if (_unitofWork.Complete(true) == 0)
            {
                var err = await Task.Run(() => BadRequest());
                return err;
            }
            // On success the ID of the removed user type is returned.
            var resLast = await Task.Run(() => Ok(UserType.ID));
            return resLast;
        }

    }

}
