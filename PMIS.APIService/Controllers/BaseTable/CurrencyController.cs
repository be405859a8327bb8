/*
 * Serves the Currency lookup table over HTTP to authorized callers through read, create, update
 * and delete actions. The injected unit of work provides the Currencies repository and the
 * Complete call, and AutoMapper moves data between Currency entities and view models. Writes
 * follow the same sequence each time: validate, change the data, call Complete, and return 400
 * when Complete returns zero.
 */
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PMIS.APIService.HelperClass;
using PMIS.Domain.Entities.BaseTable;
using PMIS.Domain.Repository;
using PMIS.Infrastructure.ViewModels.BaseTable;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PMIS.APIService.Controllers.BaseTable
{
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class CurrencyController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;
        public CurrencyController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        // GET api/Currency
        [HttpGet]
        public async Task<IActionResult> Get([FromHeader]HeaderHelper HeaderHelper)
        {
            var Currencies = _unitofWork.Currencies.GetAll();
            var TotalCount = 0;
            // No filtering happens when the header is null, empty or the string "null".
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                Currencies = Currencies.Where(w => w.Name.Contains(HeaderHelper.filter));
            }

            // The total reflects every filtered match and is taken before Skip and Take trim the
            // set, so a pager can compute the page count.
            TotalCount = Currencies.Count();

            if (HeaderHelper.pageSize > 0)
            {
                // Paging is skipped unless pageSize is greater than zero. Sorting by name before
                // Skip gives consistent pages; for example, pageSize 25 with TakeIndex 50 yields
                // matches 51 to 75.
                Currencies = Currencies.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }
            // The projection keeps only ID and Name. The final OrderBy sorts the returned page by
            // name.
            var AllCurrency = Currencies.Select(s => new PMIS.Infrastructure.ViewModels.BaseTable.Currency
            {
                ID = s.ID,

                Name = s.Name,
            }).OrderBy(o => o.Name).ToList();

            // Everything above runs synchronously. Task.Run just wraps the JSON result for the
            // async return type.
            return await Task.Run(() => Json(new { data = AllCurrency, totalCount = TotalCount }));
        }

        // GET api/Currency/GetForCombo
        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {
            // This action returns the full name-ordered list with no filter or paging.
            var Currencies = _unitofWork.Currencies.GetAll().OrderBy(o => o.Name);
            var AllCurrency = _mapper.Map<List<PMIS.Infrastructure.ViewModels.BaseTable.Currency>>(Currencies);

            return await Task.Run(() => Json(AllCurrency));
        }

        // GET api/Currency/5
        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            var o = _unitofWork.Currencies.Get(ID);
            var Currency = new PMIS.Infrastructure.ViewModels.BaseTable.Currency
            {
                ID = o.ID,
                 
                Name = o.Name
            };

            return await Task.Run(() => Json(Currency));
        }

        // POST api/Currency
        [HttpPost]
        public async Task<IActionResult> Post([FromBody]PMIS.Infrastructure.ViewModels.BaseTable.Currency Currency)
        {
            if (!ModelState.IsValid)
            {
                return await Task.Run(() => BadRequest());
            }
            // The posted view model is mapped to a new Currency entity and added. Its ID is
            // returned only once Complete has run.
            var _Currency = _mapper.Map<PMIS.Domain.Entities.BaseTable.Currency>(Currency);
            _unitofWork.Currencies.Add(_Currency);
            var result = _unitofWork.Complete();

            // Complete returning zero is reported as 400 rather than success.
            if (result == 0)
            {
                return await Task.Run(() => BadRequest());
            }
            return await Task.Run(() => Json(_Currency.ID));
        }

        // PUT api/Currency/5
        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody]PMIS.Infrastructure.ViewModels.BaseTable.Currency Currency)
        {
            if (!ModelState.IsValid)
            {
                return await Task.Run(() => BadRequest());
            }
            var _Currency = _unitofWork.Currencies.Get(ID);
            // AutoMapper overwrites the fields of the fetched entity, so the following Complete
            // saves an update instead of an insert.
            _mapper.Map(Currency, _Currency);
            var result = _unitofWork.Complete();

            if (result == 0)
            {
                return await Task.Run(() => BadRequest());
            }

            return await Task.Run(() => Json(_Currency.ID));
        }

        // DELETE api/Currency/5
        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // Zero is refused as an ID before anything is fetched or removed.
            if (ID == 0) return await Task.Run(() => BadRequest());
            var _Currency = _unitofWork.Currencies.Get(ID);
            _unitofWork.Currencies.Remove(_Currency);
            var result = _unitofWork.Complete();

            // When the removal produces a zero result from Complete, the caller gets 400;
            // otherwise an empty 200 is returned.
            if (result == 0)
            {
                return await Task.Run(() => BadRequest());
            }
            return await Task.Run(() => Ok());
        }
    }
}
