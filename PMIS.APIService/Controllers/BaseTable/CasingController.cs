/*
 * Serves the Casing lookup table over HTTP: a filtered, paged and sorted list, an unpaged list for
 * dropdowns, lookup of one row by ID, and create, update and delete. Every action works through
 * the injected unit of work by reading or changing rows in its Casings repository. Write actions
 * then call Complete(true) and treat a result of zero as failure, answering with an empty 400.
 * Entities become DrillBase.Casing view models either through hand-written projections that copy
 * ID and CasingDiameter or through AutoMapper, and every result is sent back as JSON.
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
    /// Every action requires an authenticated caller and applies the "PMISPolicy" CORS policy, and
    /// all routes start at api/Casing.
    /// </summary>
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class CasingController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;

        public CasingController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        #region Gets
        /// <summary>
        /// Paging, sorting and filter settings arrive as request headers bound into HeaderHelper,
        /// and the reply has the shape { Data, TotalCount }.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {
            var allCasings = _unitofWork.Casings.GetAll();

            // The literal string "null" counts as no filter, as do null and empty; any other text
            // is matched as a substring of CasingDiameter.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                allCasings = allCasings.Where(w => w.CasingDiameter.Contains(HeaderHelper.filter) || w.CasingDiameter.Contains(HeaderHelper.filter));
            }

            // The count is taken after filtering but before paging, so TotalCount is the number of
            // matching rows rather than the size of the page returned.
            var TotalCount = allCasings.Count();

            //Paging
            if (HeaderHelper.pageSize > 0)
            {
                // When pageSize is positive, rows are ordered before Skip/Take so that pages come
                // back in a stable order. The order is descending only when sortColumnName is
                // "CasingDiameter" and sortOrder is anything but "asc"; otherwise it is ascending
                // by diameter. For example, pageSize 10 with TakeIndex 20 skips 20 rows and
                // returns the next 10.
                allCasings = (HeaderHelper.sortColumnName == "CasingDiameter" && HeaderHelper.sortOrder != "asc" ? allCasings.OrderByDescending(o => o.CasingDiameter) : allCasings.OrderBy(o => o.CasingDiameter)).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);

            }

            //sorting
            if (HeaderHelper.sortColumnName == "CasingDiameter")
            {
                // This ordering runs after Skip/Take, so with paging it reorders only the rows of
                // the chosen page. With pageSize 0 or less it is the only ordering applied. If the
                // column name does not match, the rows keep the repository's order.
                if (HeaderHelper.sortOrder == "asc")
                {
                    allCasings = allCasings.OrderBy(o => o.CasingDiameter);
                }
                else
                {
                    allCasings = allCasings.OrderByDescending(o => o.CasingDiameter);
                }
            }




            // ToList runs the query here, and each row carries only ID and CasingDiameter.
            List<Infrastructure.ViewModels.DrillBase.Casing> AllCasing = allCasings.Select(s => new Infrastructure.ViewModels.DrillBase.Casing()
            {
                ID = s.ID,
                CasingDiameter = s.CasingDiameter
            }).ToList();

            var res = await Task.Run(() => {
                return Json(new { Data = AllCasing, TotalCount = TotalCount });
            });

            return res;
        }


        // GET: api/Casing/GetForCombo
        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {
            // This list is unfiltered and unpaged, sorted ascending by CasingDiameter, and
            // AutoMapper converts the entities instead of a hand-written projection.
            var allCasings =
                _mapper.Map<List<Infrastructure.ViewModels.DrillBase.Casing>>(_unitofWork.Casings.GetAll().OrderBy(o => o.CasingDiameter));

            var res = await Task.Run(() => { return Json(allCasings); });

            return res;
        }

        // GET: api/Casing/5
        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            // Only ID and CasingDiameter are copied into the view model that is returned.
            var _Casing = _unitofWork.Casings.Get(ID);
            Infrastructure.ViewModels.DrillBase.Casing Casing = new Infrastructure.ViewModels.DrillBase.Casing()
            {
                ID = _Casing.ID,
                CasingDiameter = _Casing.CasingDiameter
            };
            var res = await Task.Run(() => { return Json(Casing); });

            return res;
        }


        #endregion Gets

        #region Psots
        [HttpPost]
        public async Task<IActionResult> Post([FromBody] Infrastructure.ViewModels.DrillBase.Casing Casing)
        {
            // A request that fails model validation gets an empty 400 before anything is added.
            if (!ModelState.IsValid)
            {
                var Invalidesult0 = await Task.Run(() => { return BadRequest(); });
                return Invalidesult0;
            }

            // The view model is mapped to a new domain entity, and Add only queues it; nothing is
            // written until Complete.
            var _Casing = _mapper.Map<Domain.Entities.DrillBase.Casing>(Casing);
            _unitofWork.Casings.Add(_Casing);

            if (_unitofWork.Complete(true) == 0)
            {
                var TDataNotSaveRes = await Task.Run(() => { return BadRequest(); });
                return TDataNotSaveRes;
            }

            // _Casing.ID is read only after Complete, so the client receives whatever ID the save
            // left on the entity.
            var jsonResult = await Task.Run(() => { return Json(_Casing.ID); });
            return jsonResult;

        }


        #endregion

        #region Puts
        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody] Infrastructure.ViewModels.DrillBase.Casing Casing)
        {
            if (!ModelState.IsValid)
            {
                var Invalidesult0 = await Task.Run(() => { return BadRequest(); });
                return Invalidesult0;
            }

            // The route ID picks which row is loaded, and the incoming view model is then mapped
            // onto that same instance so Complete saves its changed fields.
            var _Casing = _unitofWork.Casings.Get(ID);

            _mapper.Map(Casing, _Casing);

            // A zero result from Complete is reported as 400, and the ID is echoed back only when
            // the result is nonzero.
            if (_unitofWork.Complete(true) == 0)
            {
                var TDataNotSaveRes = await Task.Run(() => { return BadRequest(); });
                return TDataNotSaveRes;
            }

            var jsonResult = await Task.Run(() => { return Json(_Casing.ID); });
            return jsonResult;
        }


        #endregion




        #region Delete

        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // An ID of 0 is refused with 400 before the repository is touched.
            if (ID == 0)
            {
                var Invalidesult0 = await Task.Run(() => { return BadRequest(); });
                return Invalidesult0;
            }

            var Casing = _unitofWork.Casings.Get(ID);

            // Remove only marks the row, and Complete(true) performs the delete; an empty 200
            // follows a nonzero result.
            _unitofWork.Casings.Remove(Casing);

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
