/*
 * Serves an authorized JSON API over software menu group records, covering a filtered and paged
 * list, two lookups by software, a single fetch, and create, update and delete. Listings read the
 * unit of work's SoftwareMenuGroupExtend source, which carries SoftwareName, while single reads
 * and writes use the SoftwareMenuGroups repository. Writes map between the view model and the
 * entity with AutoMapper and then call Complete, answering 400 when it reports zero affected rows.
 * Each action builds its result synchronously and wraps it in Task.Run to return a task.
 */
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Primitives;
using PMIS.APIService.HelperClass;
using PMIS.Domain.Entities.Athuntication.AthunticationBaseTable;
using PMIS.Domain.Repository;
using PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareMenuGroup;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SoftwareMenuGroup = PMIS.Domain.Entities.Athuntication.AthunticationBaseTable.SoftwareMenuGroup;

namespace PMIS.APIService.Controllers.AthunticationBaseTable
{
    [Authorize]
    [Route("api/[controller]")]
    [ApiController]
    [EnableCors("PMISPolicy")]
    public class SoftwareMenuGroupController : Controller
    {

        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;

        public SoftwareMenuGroupController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;

        }

        [HttpPost("GetAll")]
        public async Task<IActionResult> GetAll([FromBody] FilterSoftwareMenuGroup FilterSoftwareMenuGroup, [FromHeader] HeaderHelper HeaderHelper)
        {
            var _SoftwareMenuGroups = _unitofWork.SoftwareMenuGroupExtend.GetAll();

            // Only a non-empty name filters, and it matches as a substring of Name; null or empty
            // leaves the name unfiltered.
            if (FilterSoftwareMenuGroup.SoftwareMenuGroupName != null && FilterSoftwareMenuGroup.SoftwareMenuGroupName.Length > 0)
            {
                _SoftwareMenuGroups = _SoftwareMenuGroups.Where(w => w.Name.Contains(FilterSoftwareMenuGroup.SoftwareMenuGroupName));
            }
            // A null, zero or negative SoftwareID means no software filter.
            if (FilterSoftwareMenuGroup.SoftwareID != null && FilterSoftwareMenuGroup.SoftwareID > 0)
            {
                _SoftwareMenuGroups = _SoftwareMenuGroups.Where(w => w.SoftwareID == FilterSoftwareMenuGroup.SoftwareID);
            }
            // The count is taken after filtering but before paging, so it is the total number of
            // matches. For example, with 45 matches and pageSize 10, TotalCount is 45 and Payload
            // holds at most 10 rows.
            var TotalCount = _SoftwareMenuGroups.Count();
            // Rows sort by SortedItem, then SoftwareName, then Name, so pages come out in a stable
            // order.
            _SoftwareMenuGroups = _SoftwareMenuGroups.OrderBy(o => o.SortedItem).ThenBy(o => o.SoftwareName).ThenBy(o => o.Name).AsQueryable();
            // A pageSize of zero or less turns paging off and returns every match.
            if (HeaderHelper.pageSize > 0)
            {
                // TakeIndex is the number of rows to skip, so Skip has to come before Take.
                _SoftwareMenuGroups = _SoftwareMenuGroups.Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }
            var Payload = _SoftwareMenuGroups.ToList();
            return await System.Threading.Tasks.Task.Run(() => Json(new
            {
                Payload,
                TotalCount
            }));

        }

        [HttpGet("GetBySoftwareID/{SoftwareID}")]
        public async Task<IActionResult> GetAll(int SoftwareID)
        {
            // This overload of GetAll is reached only through its own route, and it reads the
            // plain table rather than the extended source.
            IEnumerable<SoftwareMenuGroup> _SoftwareMenuGroups = _unitofWork.SoftwareMenuGroups.GetAll(0, 0).Where(w => w.SoftwareID == SoftwareID);
            // Only four fields are returned, ordered by Name alone, so SortedItem is sent to the
            // caller but not used for ordering here.
            var Payload = _SoftwareMenuGroups.Select(s => new { s.ID, s.Name, s.EnglishName, s.SortedItem }).OrderBy(o => o.Name).ToList();
            return await System.Threading.Tasks.Task.Run(() => Json(new
            {
                Payload
            }));

        }

        [HttpGet("GetBySoftware/{SoftwareID}")]
        public async Task<IActionResult> GetBySoftware(int SoftwareID)
        {
            var _SoftwareMenuGroups = _unitofWork.SoftwareMenuGroupExtend.GetAll().Where(w => w.SoftwareID == SoftwareID);
            // Every row already shares one SoftwareID, so the order comes down to Name within that
            // software's name.
            var Payload = _SoftwareMenuGroups.Select(s => new { s.ID, s.Name, s.SoftwareName }).OrderBy(o => o.SoftwareName).ThenBy(o => o.Name).ToList();
            return await System.Threading.Tasks.Task.Run(() => Json(new
            {
                Payload
            }));
        }

        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            SoftwareMenuGroup _SoftwareMenuGroup = _unitofWork.SoftwareMenuGroups.Get(ID);
            // The entity is mapped to the view model type before it is serialized.
            Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareMenuGroup.SoftwareMenuGroup SoftwareMenuGroup = _mapper.Map<Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareMenuGroup.SoftwareMenuGroup>(_SoftwareMenuGroup);

            return await System.Threading.Tasks.Task.Run(() => Json(SoftwareMenuGroup));
        }


        [HttpPost()]
        public async Task<IActionResult> Post([FromBody] Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareMenuGroup.SoftwareMenuGroup SoftwareMenuGroup)
        {
            // An invalid model returns a bare 400 with no validation details.
            if (!ModelState.IsValid)
            {
                return await System.Threading.Tasks.Task.Run(() => this.BadRequest());
            }
            var _SoftwareMenuGroup = _mapper.Map<SoftwareMenuGroup>(SoftwareMenuGroup);

            _unitofWork.SoftwareMenuGroups.Add(_SoftwareMenuGroup);
            if (_unitofWork.Complete() == 0)
            {
                return await System.Threading.Tasks.Task.Run(() => this.BadRequest());
            }
            // The response body is the entity's ID as it stands after Complete has saved the new
            // row.
            return await System.Threading.Tasks.Task.Run(() => this.Ok(_SoftwareMenuGroup.ID));
        }

        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody] Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareMenuGroup.SoftwareMenuGroup SoftwareMenuGroup)
        {
            if (!ModelState.IsValid)
            {
                return await System.Threading.Tasks.Task.Run(() => this.BadRequest());
            }
            // The existing entity is loaded by the route ID, and the body is then mapped onto it
            // in place, so Complete saves the changed fields.
            var _SoftwareMenuGroup = _unitofWork.SoftwareMenuGroups.Get(ID);

            _mapper.Map(SoftwareMenuGroup, _SoftwareMenuGroup);

            // An update that changes nothing affects zero rows, and this code answers that case
            // with 400.
            if (_unitofWork.Complete() == 0)
            {
                return await System.Threading.Tasks.Task.Run(() => this.BadRequest());
            }
            return await System.Threading.Tasks.Task.Run(() => this.Ok(_SoftwareMenuGroup.ID));
        }



        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // An ID of 0 is rejected before any lookup.
            if (ID == 0)
            {
                return await System.Threading.Tasks.Task.Run(() => this.BadRequest());
            }
            var SoftwareMenuGroup = _unitofWork.SoftwareMenuGroups.Get(ID);

            _unitofWork.SoftwareMenuGroups.Remove(SoftwareMenuGroup);

            if (_unitofWork.Complete() == 0)
            {
                return await System.Threading.Tasks.Task.Run(() => this.BadRequest());
            }

            // The ID is read from the entity that was loaded before removal.
            return await System.Threading.Tasks.Task.Run(() => this.Ok(SoftwareMenuGroup.ID));
        }

    }
}
