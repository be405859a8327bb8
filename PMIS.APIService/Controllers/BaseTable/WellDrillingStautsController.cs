/*
 * Serves create, read, update and delete HTTP endpoints for well drilling status records, using
 * the same unit-of-work and mapping pattern as the other base-table controllers. Listing filters
 * by Name, counts the matches, then optionally pages them and projects them to ID and Name. The
 * combo list is ordered differently from the paged list: by status category and then by RowOrder,
 * not by Name. Creation prefixes the stored name with one Unicode control character, and updates
 * do not add it. Each write is committed with Complete(true), where a result of zero becomes 400
 * Bad Request.
 */
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PMIS.APIService.HelperClass;
using PMIS.Domain.Entities;
using PMIS.Domain.Repository;
using PMIS.Infrastructure.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VM = PMIS.Infrastructure.ViewModels.DrillBase;
using DM = PMIS.Domain.Entities.DrillBase;


namespace PMIS.APIService.Controllers.BaseTable
{
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class WellDrillingStautsController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;

        public WellDrillingStautsController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        /// <summary>
        /// Returns a page of statuses and the total number of matches. The filter is skipped when
        /// it is null, empty or the text "null".
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {
            var AllWellDrillingStautses = _unitofWork.WellDrillingStautses.GetAll();
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                AllWellDrillingStautses = AllWellDrillingStautses.Where(w => w.Name.Contains(HeaderHelper.filter));
            }

            // The total is taken before Skip/Take, so with 7 matches, pageSize 5 and TakeIndex 5
            // the page holds 2 rows and TotalCount is 7.
            var TotalCount = AllWellDrillingStautses.Count();
            // Paging applies only when pageSize is positive. Ordering by Name first keeps
            // Skip/Take deterministic.
            if (HeaderHelper.pageSize > 0)
                AllWellDrillingStautses = AllWellDrillingStautses.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            // The projection keeps only ID and Name, so category and row order are not sent in
            // this list.
            var WellDrillingStauts = (from s in AllWellDrillingStautses
                                  select new VM.WellDrillingStauts()
                                  {
                                      ID = s.ID,
                                      Name = s.Name
                                  }).OrderBy(o => o.Name).ToList();
            return await Task.Run(() =>
            {
                return Json(new JSonResultAjax<List<VM.WellDrillingStauts>, int>(WellDrillingStauts, TotalCount));
            });
        }

        /// <summary>
        /// Statuses are grouped by WellDrillingStatusCategoryID and ordered within each category by
        /// RowOrder, so the drop-down follows the stored sequence rather than the alphabet.
        /// </summary>
        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {
            var AllStatuses = _unitofWork.WellDrillingStautses.GetAll().OrderBy(o => o.WellDrillingStatusCategoryID).ThenBy(o => o.RowOrder);
            var AllWellDrillingStauts = _mapper.Map<List<VM.WellDrillingStauts>>(AllStatuses);
            return await Task.Run(() =>
            {
                return Json(AllWellDrillingStauts);
            });
        }

        /// <summary>
        /// Loads one status by key and returns only its ID and Name.
        /// </summary>
        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            var _WellDrillingStauts = _unitofWork.WellDrillingStautses.Get(ID);
            var WellDrillingStauts = new VM.WellDrillingStauts
            {
                ID = _WellDrillingStauts.ID,
                Name = _WellDrillingStauts.Name
            };
            return await Task.Run(() =>
            {
                return Json(WellDrillingStauts);
            });
        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody] VM.WellDrillingStauts WellDrillingStauts)
        {
            // Validation failure returns 400 before any mapping or insert happens.
            if (!ModelState.IsValid)
                return await Task.Run(() =>
                {
                    return this.BadRequest();
                });

            var _WellDrillingStauts = _mapper.Map<DM.WellDrillingStauts>(WellDrillingStauts);
            // The character U+202B is placed in front of the mapped name before it is stored. It
            // is added on each create, but Put maps the name straight through without adding it,
            // so updated names are stored exactly as sent.
            _WellDrillingStauts.Name = "\u202B" + _WellDrillingStauts.Name;
            _unitofWork.WellDrillingStautses.Add(_WellDrillingStauts);

            // Zero changes from the save is answered with 400; otherwise the ID is read from the
            // entity after the save.
            if (_unitofWork.Complete(true) == 0)
                return await Task.Run(() =>
                {
                    return this.BadRequest();
                });

            return await Task.Run(() =>
            {
                return Json(_WellDrillingStauts.ID);
            });
        }

        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody] VM.WellDrillingStauts WellDrillingStauts)
        {
            if (!ModelState.IsValid)
                return await Task.Run(() =>
                {
                    return this.BadRequest();
                });
            // The route ID chooses the row to update. The body's fields are then copied onto that
            // loaded entity rather than onto a new one, so the save updates it in place.
            var _WellDrillingStauts = _unitofWork.WellDrillingStautses.Get(ID);
            _mapper.Map<VM.WellDrillingStauts, DM.WellDrillingStauts>(WellDrillingStauts, _WellDrillingStauts);
            if (_unitofWork.Complete(true) == 0)
                return await Task.Run(() =>
                {
                    return this.BadRequest();
                });

            return await Task.Run(() =>
            {
                return Json(_WellDrillingStauts.ID);
            });
        }

        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // An ID of 0 is answered with 400 straight away.
            if (ID == 0)
                return await Task.Run(() =>
                {
                    return this.BadRequest();
                });


            var _WellDrillingStauts = _unitofWork.WellDrillingStautses.Get(ID);
            _unitofWork.WellDrillingStautses.Remove(_WellDrillingStauts);

            // A save that changes nothing gives 400, and a successful removal gives an empty 200.
            if (_unitofWork.Complete(true) == 0)
                return await Task.Run(() =>
                {
                    return this.BadRequest();
                });

            return await Task.Run(() =>
            {
                return this.Ok();
            });
        }
    }
}
