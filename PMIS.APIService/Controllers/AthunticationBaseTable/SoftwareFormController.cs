/*
 * Serves an authorized HTTP API over software form records: a filtered and paged listing, a
 * listing for one software, and single-record read, create, update and delete. Reads go through
 * the unit of work's repositories, and AutoMapper converts between the view model that clients
 * send and the stored entity, in both directions. Each write stages its change on the unit of work
 * and then calls Complete(true); a zero result is answered with 400. Successful writes answer with
 * the record's ID, and list endpoints answer with an object holding Payload and TotalCount.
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
using PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareForm;
using System.Linq.Expressions;
using System.Collections.Generic;
using PMIS.Infrastructure.ViewModels.Athuntication;
using PMIS.Domain.Entities.Athuntication.AthunticationBaseTable;
using PMIS.Domain.Entities.Athuntication;

namespace PMIS.APIService.Controllers.AthunticationBaseTable
{
    [Authorize]
    [Route("api/[controller]")]
    [ApiController]
    [EnableCors("PMISPolicy")]
    public class SoftwareFormController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;


        public SoftwareFormController(IMapper mapper
                       , IUnitOfWork unitOfWork
                       , IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        /// <summary>
        /// Filters, counts, sorts and pages in that order. TotalCount is therefore the number of
        /// matches before paging, which lets the client size its pager.
        /// </summary>
        [HttpPost("GetAll")]
        public async Task<IActionResult> GetAll([FromBody] FilterSoftwareForm FilterSoftwareForm
                                              , [FromHeader] HeaderHelper HeaderHelper)
        {
            var SoftwareForms = _unitofWork.SoftwareFormExtend.GetAll();

            // A null or empty name leaves the name filter off, and a null or non-positive
            // SoftwareID leaves the software filter off. An empty filter therefore lists every
            // form.
            if (FilterSoftwareForm.SoftwareFormName != null && FilterSoftwareForm.SoftwareFormName.Length > 0)
                SoftwareForms = SoftwareForms.Where(w => w.Name.Contains(FilterSoftwareForm.SoftwareFormName));

            if (FilterSoftwareForm.SoftwareID != null && FilterSoftwareForm.SoftwareID > 0)
                SoftwareForms = SoftwareForms.Where(w => w.SoftwareID == FilterSoftwareForm.SoftwareID);


            int TotalCount = SoftwareForms.Count();
            // The rows are sorted before Skip and Take, so each page is cut from the same
            // ordering.
            SoftwareForms = SoftwareForms.OrderBy(o => o.SoftwareName).ThenBy(o => o.Name).AsQueryable();

            // Skip drops TakeIndex rows and Take keeps pageSize rows. With TakeIndex 20 and
            // pageSize 10, the response holds rows 21 to 30 of the sorted list. A pageSize of zero
            // or less returns every match.
            if (HeaderHelper.pageSize > 0)
                SoftwareForms = SoftwareForms
                   .Skip(HeaderHelper.TakeIndex)
                   .Take(HeaderHelper.pageSize);


            var Payload = SoftwareForms.ToList();


            var result = await Task.Run(() =>
            Json(new
            {
                Payload,
                TotalCount
            }));
            return result;
        }

        [HttpGet("GetBySoftware/{SoftwareID}")]
        public async Task<IActionResult> GetBySoftware(int SoftwareID)
        {
            // The variable is declared as IEnumerable, so the Where, Count and Select below bind
            // to LINQ to Objects and run in memory over what GetAll yields.
            IEnumerable<PMIS.Domain.Entities.Athuntication.AthunticationBaseTable.SoftwareForm> _SoftwareForms = _unitofWork.SoftwareForms.GetAll();
            _SoftwareForms = _SoftwareForms.Where(w => w.SoftwareID == SoftwareID);

            int TotalCount = _SoftwareForms.Count();
            // Projects each form to its ID, its Name and the name of its related Software, then
            // sorts the result in memory.
            var Payload = _SoftwareForms.Select(s => new
            {
                ID = s.ID,
                Name = s.Name,
                SoftwareName = s.Software.Name
            }).OrderBy(o => o.SoftwareName).ThenBy(o => o.Name).ToList();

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
            PMIS.Domain.Entities.Athuntication.AthunticationBaseTable.SoftwareForm _SoftwareForms = _unitofWork.SoftwareForms.Get(ID);
            // Converts the stored entity into the client view model before it is serialised.
            var SoftwareForm = _mapper.Map<PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareForm.SoftwareForm>(_SoftwareForms);
            var result = await Task.Run(() => Json(SoftwareForm));
            return result;
        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody] PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareForm.SoftwareForm SoftwareForm)
        {
            if (!ModelState.IsValid)
            {
                var _result = await Task.Run(() => BadRequest());
                return _result;
            }

            PMIS.Domain.Entities.Athuntication.AthunticationBaseTable.SoftwareForm _SoftwareForm = _mapper.Map<PMIS.Domain.Entities.Athuntication.AthunticationBaseTable.SoftwareForm>(SoftwareForm);
            _unitofWork.SoftwareForms.Add(_SoftwareForm);
            if (_unitofWork.Complete(true) == 0)
            {
                var _result = await Task.Run(() => BadRequest());
                return _result;
            }
            // The ID is read only after Complete, so the response carries the value the entity
            // holds after saving.
            var result = await Task.Run(() => Ok(_SoftwareForm.ID));
            return result;
        }

        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody] PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareForm.SoftwareForm SoftwareForm)
        {
            if (!ModelState.IsValid)
            {
                var _result = await Task.Run(() => BadRequest());
                return _result;
            }

            PMIS.Domain.Entities.Athuntication.AthunticationBaseTable.SoftwareForm _SoftwareForm = _unitofWork.SoftwareForms.Get(ID);
            // Copies the request onto the loaded entity in place rather than creating a new one.
            // The route ID picks the row that Complete then updates.
            _mapper.Map(SoftwareForm, _SoftwareForm);

            if (_unitofWork.Complete(true) == 0)
            {
                var _result = await Task.Run(() => BadRequest());
                return _result;
            }

            var result = await Task.Run(() => Ok(_SoftwareForm.ID));

            return result;
        }

        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // An ID of 0 is rejected before any lookup is made.
            if (ID == 0)
            {
                var _result = await Task.Run(() => BadRequest());
                return _result;
            }

            PMIS.Domain.Entities.Athuntication.AthunticationBaseTable.SoftwareForm SoftwareForm = _unitofWork.SoftwareForms.Get(ID);
            _unitofWork.SoftwareForms.Remove(SoftwareForm);

            if (_unitofWork.Complete(true) == 0)
            {
                var _result = await Task.Run(() => BadRequest());
                return _result;
            }

            var result = await Task.Run(() => Ok(SoftwareForm.ID));
            return result;
        }
    }
}
