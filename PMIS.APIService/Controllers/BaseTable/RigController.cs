/*
 * Exposes rig records through the unit of work as JSON endpoints for authorized callers: a
 * filtered, paged list with its total count, a full list for combo boxes, lookup by ID, and
 * create, update and delete. Reads project entities into the rig view model and add owner and type
 * names from the related records. Writes map the view model onto an entity with AutoMapper and
 * save through Complete, and a zero result from Complete is turned into BadRequest.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PMIS.Domain.Entities.DrillBase;
using AutoMapper;
using PMIS.Domain.Repository;
using PMIS.APIService.HelperClass;
using Microsoft.AspNetCore.Authorization;

namespace PMIS.APIService.Controllers.BaseTable
{
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class RigController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;

        public RigController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        [HttpGet]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {
            var at = _unitofWork.Rigs.GetAll();
            // A null, empty or literal "null" filter leaves all rigs in the set.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                at = at.Where(w => w.Name.Contains(HeaderHelper.filter));
            }
            // Taken before paging so the client learns the size of the whole filtered set.
            var TotalCount = at.Count();
            if (HeaderHelper.pageSize > 0)
            {
                // Ordered by name before Skip and Take so each page is a fixed slice; a pageSize
                // of 0 or less returns every filtered row.
                at = at.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }
            // Owner and type names are read through the RigOwner and RigType navigation
            // properties, and the final OrderBy keeps the rows sorted by name whether or not
            // paging ran.
            var AllRig = at.Select(s => new PMIS.Infrastructure.ViewModels.DrillBase.Rig()
                {
                    ID = s.ID,
                    Name = s.Name,
                    HorsePower=s.HorsePower,
                    RigOwnerName = s.RigOwner.Name,
                    RigTypeName=s.RigType.Name,
                    RigOwnerID=s.RigOwnerID,
                    RigTypeID=s.RigTypeID
                }).OrderBy(o => o.Name).ToList();
            return await Task.Run(() => Json(new { data = AllRig, totalCount = TotalCount }));
        }

        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {
            var at = _unitofWork.Rigs.GetAll();
            // Same projection as the list endpoint, but with no filter or paging.
            var AllRig = at.Select(s => new PMIS.Infrastructure.ViewModels.DrillBase.Rig()
            {
                ID = s.ID,
                Name = s.Name,
                HorsePower=s.HorsePower,
                RigOwnerName = s.RigOwner.Name,
                RigTypeName=s.RigType.Name,
                RigOwnerID=s.RigOwnerID,
                RigTypeID=s.RigTypeID
            }).OrderBy(o => o.Name).ToList();
            return await Task.Run(() => Json(AllRig));
        }

        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            var OnWellActivity = _unitofWork.Rigs.Get(ID);
            // Unlike the list endpoints, only the owner and type IDs are filled here, not their
            // names.
            var Rig = new PMIS.Infrastructure.ViewModels.DrillBase.Rig()
            {
                ID=OnWellActivity.ID,
                Name=OnWellActivity.Name,
                HorsePower=OnWellActivity.HorsePower,
                RigTypeID=OnWellActivity.RigTypeID,
                RigOwnerID=OnWellActivity.RigOwnerID
            };
            return await Task.Run(() => Json(Rig));
        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody]PMIS.Infrastructure.ViewModels.DrillBase.Rig Rig)
        {
            if (!ModelState.IsValid)
            {
                return await Task.Run(() => BadRequest());
            }
            var _Rig = _mapper.Map<PMIS.Domain.Entities.DrillBase.Rig>(Rig);

            _unitofWork.Rigs.Add(_Rig);
          
            // Complete reports a count, and zero is treated as a failed save.
            if (_unitofWork.Complete() == 0)
            {
                return await Task.Run(() => BadRequest());
            }
            // The ID is read from the entity after Complete has run.
            return await Task.Run(() => Json(_Rig.ID));
        }

        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody]PMIS.Infrastructure.ViewModels.DrillBase.Rig Rig)
        {
            if (!ModelState.IsValid)
            {
                return await Task.Run(() => BadRequest());
            }
            PMIS.Domain.Entities.DrillBase.Rig _Rig = _unitofWork.Rigs.Get(ID);
            // Copies the posted values onto the entity loaded for this ID rather than adding a new
            // one, and Complete then saves it.
            _mapper.Map(Rig, _Rig);
            if (_unitofWork.Complete() == 0)
            {
                return await Task.Run(() => BadRequest());
            }
            return await Task.Run(() => Json(_Rig.ID));
        }

        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // ID 0 is rejected before any lookup.
            if (ID == 0)
            {
                return await Task.Run(() => BadRequest());
            }
            var Rig = _unitofWork.Rigs.Get(ID);
            _unitofWork.Rigs.Remove(Rig);
            if (_unitofWork.Complete() == 0)
            {
                return await Task.Run(() => BadRequest());
            }
            return await Task.Run(() => Ok());
        }
    }
}
