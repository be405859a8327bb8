/*
 * Exposes rig owner records through the unit of work as JSON endpoints for authorized callers: a
 * filtered, paged list with its total count, a name-ordered list for combo boxes, lookup by ID,
 * and create, update and delete. Writes map the posted view model onto an entity with AutoMapper
 * and save through Complete. Any save that reports zero changes returns BadRequest.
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
    public class RigOwnerController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;

        public RigOwnerController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        [HttpGet]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {
            var at = _unitofWork.RigOwners.GetAll();
            // A null, empty or literal "null" filter leaves every owner in the set; otherwise
            // names must contain the filter text.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                at = at.Where(w => w.Name.Contains(HeaderHelper.filter));
            }
            // Counted before paging, so totalCount covers the whole filtered set while data holds
            // only one page.
            var TotalCount = at.Count();
            if (HeaderHelper.pageSize > 0)
            {
                // Ordering by name before Skip and Take fixes which rows fall on each page; e.g.
                // pageSize 25 and TakeIndex 50 return rows 51 to 75.
                at = at.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }
            // The projection is ordered by name again, so rows come back ascending by name with or
            // without paging.
            var AllRigOwner = at.Select(s => new PMIS.Infrastructure.ViewModels.DrillBase.RigOwner()
                {
                    ID = s.ID,
                    Name = s.Name
                }).OrderBy(o => o.Name).ToList();
            return await Task.Run(() => Json(new { data = AllRigOwner, totalCount = TotalCount }));
        }

        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {
            var ci = _unitofWork.RigOwners.GetAll();
            // AutoMapper turns the whole name-ordered set into view models; no filter or paging
            // applies here.
            var AllRigOwner = _mapper.Map<System.Collections.Generic.List<PMIS.Infrastructure.ViewModels.DrillBase.RigOwner>>(ci.OrderBy(o => o.Name));
            return await Task.Run(() => Json(AllRigOwner));
        }

        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            var ex = _unitofWork.RigOwners.Get(ID);
            var RigOwner = new PMIS.Infrastructure.ViewModels.DrillBase.RigOwner()
            {
                ID=ex.ID,
                Name=ex.Name
            };
            return await Task.Run(() => Json(RigOwner));
        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody]PMIS.Infrastructure.ViewModels.DrillBase.RigOwner RigOwner)
        {
            if (!ModelState.IsValid)
            {
                return await Task.Run(() => BadRequest());
            }
            // The posted view model is mapped to a new entity, which is then added and saved.
            var _RigOwner = _mapper.Map<RigOwner>(RigOwner);

            _unitofWork.RigOwners.Add(_RigOwner);
            if (_unitofWork.Complete() == 0)
            {
                return await Task.Run(() => BadRequest());
            }
            // The ID is read from the entity after Complete has run.
            return await Task.Run(() => Json(_RigOwner.ID));
        }

        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody]PMIS.Infrastructure.ViewModels.DrillBase.RigOwner RigOwner)
        {
            if (!ModelState.IsValid)
            {
                return await Task.Run(() => BadRequest());
            }
            RigOwner _RigOwner = _unitofWork.RigOwners.Get(ID);
            // Values are copied onto the entity loaded for this ID instead of creating a new one,
            // so Complete writes them to that record.
            _mapper.Map(RigOwner, _RigOwner);
            if (_unitofWork.Complete() == 0)
            {
                return await Task.Run(() => BadRequest());
            }
            return await Task.Run(() => Json(_RigOwner.ID));
        }

        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // ID 0 is refused before the record is looked up or removed.
            if (ID == 0)
            {
                return await Task.Run(() => BadRequest());
            }
            var RigOwner = _unitofWork.RigOwners.Get(ID);
            _unitofWork.RigOwners.Remove(RigOwner);
            if (_unitofWork.Complete() == 0)
            {
                return await Task.Run(() => BadRequest());
            }
            return await Task.Run(() => Ok());
        }
    }
}
