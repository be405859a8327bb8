/*
 * Serves the Hole lookup table over HTTP: a filtered, paged and sorted list, an unpaged list for
 * dropdowns, lookup of one row by ID, and create, update and delete. Each action reads or changes
 * the unit of work's Holes repository, and writes are committed with Complete(true), where a zero
 * result is answered with an empty 400. Entities are turned into DrillBase.Hole view models, by
 * hand for the list and single-row reads and by AutoMapper for the dropdown list and for writes.
 */
using System;
using System.Net.Http;
using Microsoft.AspNetCore.Mvc;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using AutoMapper;
using PMIS.Domain.Repository;
using PMIS.Infrastructure.ViewModels;
using PMIS.APIService.HelperClass;

namespace PMIS.APIService.Controllers.BaseTable
{
    /// <summary>
    /// All actions require authentication and the "PMISPolicy" CORS policy under the api/Hole
    /// route.
    /// </summary>
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class HoleController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;

        public HoleController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        #region Gets
        /// <summary>
        /// Header values bound into HeaderHelper drive the filtering, paging and sorting, and the
        /// JSON reply holds Data and TotalCount.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {
            var allHoles = _unitofWork.Holes.GetAll();

            // The literal text "null", like null or an empty string, leaves the list unfiltered.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                // A row matches when the filter text appears in either HoleDiameter or
                // CasingDiameter, although only HoleDiameter is returned to the client.
                allHoles = allHoles.Where(w => w.HoleDiameter.Contains(HeaderHelper.filter) || w.CasingDiameter.Contains(HeaderHelper.filter));
            }

            // TotalCount reflects the filtered rows before any page is cut, so it can be larger
            // than Data.
            var TotalCount = allHoles.Count();

            //Paging
            if (HeaderHelper.pageSize > 0)
            {
                // With a positive pageSize the rows are ordered first, descending only for
                // sortColumnName "HoleDiameter" with a sortOrder other than "asc", and then
                // TakeIndex rows are skipped and pageSize rows taken. For example, TakeIndex 0 and
                // pageSize 25 return the first 25 rows.
                allHoles = (HeaderHelper.sortColumnName == "HoleDiameter" && HeaderHelper.sortOrder != "asc" ? allHoles.OrderByDescending(o => o.HoleDiameter) : allHoles.OrderBy(o => o.HoleDiameter)).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);

            }

            //sorting
            if (HeaderHelper.sortColumnName == "HoleDiameter")
            {
                // Applied after paging, this ordering rearranges only the current page; with
                // pageSize 0 or less it orders the whole filtered list.
                if (HeaderHelper.sortOrder == "asc")
                {
                    allHoles = allHoles.OrderBy(o => o.HoleDiameter);
                }
                else
                {
                    allHoles = allHoles.OrderByDescending(o => o.HoleDiameter);
                }
            }




            // The query executes at ToList, and the result carries ID and HoleDiameter only.
            List<Infrastructure.ViewModels.DrillBase.Hole> AllHole = allHoles.Select(s => new Infrastructure.ViewModels.DrillBase.Hole()
            {
                ID = s.ID,
                HoleDiameter = s.HoleDiameter
            }).ToList();

            var res = await Task.Run(() => {
                return Json(new { Data = AllHole, TotalCount = TotalCount });
            });

            return res;
        }


        // GET: api/Hole/GetForCombo
        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {
            // The full table is sorted ascending by HoleDiameter and mapped through AutoMapper,
            // with no filter or paging.
            var allHoles =
                _mapper.Map<List<Infrastructure.ViewModels.DrillBase.Hole>>(_unitofWork.Holes.GetAll().OrderBy(o => o.HoleDiameter));

            var res = await Task.Run(() => { return Json(allHoles); });

            return res;
        }

        // GET: api/Hole/5
        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            // The loaded entity's ID and HoleDiameter are copied into a new view model.
            var _Hole = _unitofWork.Holes.Get(ID);
            Infrastructure.ViewModels.DrillBase.Hole Hole = new Infrastructure.ViewModels.DrillBase.Hole()
            {
                ID = _Hole.ID,
                HoleDiameter = _Hole.HoleDiameter
            };
            var res = await Task.Run(() => { return Json(Hole); });

            return res;
        }


        #endregion Gets

        #region Psots
        [HttpPost]
        public async Task<IActionResult> Post([FromBody] Infrastructure.ViewModels.DrillBase.Hole Hole)
        {
            // Invalid model state returns an empty 400 and adds nothing.
            if (!ModelState.IsValid)
            {
                var Invalidesult0 = await Task.Run(() => { return BadRequest(); });
                return Invalidesult0;
            }

            // The mapped entity is only queued by Add; Complete writes it.
            var _Hole = _mapper.Map<Domain.Entities.DrillBase.Hole>(Hole);
            _unitofWork.Holes.Add(_Hole);

            if (_unitofWork.Complete(true) == 0)
            {
                var TDataNotSaveRes = await Task.Run(() => { return BadRequest(); });
                return TDataNotSaveRes;
            }

            // The ID is read after saving, so the reply carries the value present on the entity
            // once Complete returns.
            var jsonResult = await Task.Run(() => { return Json(_Hole.ID); });
            return jsonResult;

        }


        #endregion

        #region Puts
        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody] Infrastructure.ViewModels.DrillBase.Hole Hole)
        {
            if (!ModelState.IsValid)
            {
                var Invalidesult0 = await Task.Run(() => { return BadRequest(); });
                return Invalidesult0;
            }

            // The row named by the route ID is loaded and then overwritten in place by mapping the
            // request body onto it.
            var _Hole = _unitofWork.Holes.Get(ID);

            _mapper.Map(Hole, _Hole);

            // When Complete reports zero, the caller receives 400 instead of the ID.
            if (_unitofWork.Complete(true) == 0)
            {
                var TDataNotSaveRes = await Task.Run(() => { return BadRequest(); });
                return TDataNotSaveRes;
            }

            var jsonResult = await Task.Run(() => { return Json(_Hole.ID); });
            return jsonResult;
        }


        #endregion




        #region Delete

        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // A zero ID is rejected with 400 before any lookup.
            if (ID == 0)
            {
                var Invalidesult0 = await Task.Run(() => { return BadRequest(); });
                return Invalidesult0;
            }

            var Hole = _unitofWork.Holes.Get(ID);

            // The removal takes effect only when Complete(true) runs; success yields an empty 200.
            _unitofWork.Holes.Remove(Hole);

            if (_unitofWork.Complete(true) == 0)
            {
                var TDataNotSaveRes = await Task.Run(() => { return BadRequest(); });
                return TDataNotSaveRes;
            }

            var Oksult0 = await Task.Run(() => { return Ok(); });
            return Oksult0;

        }

        #endregion


    }
}
