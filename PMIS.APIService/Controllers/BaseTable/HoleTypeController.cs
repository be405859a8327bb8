/*
 * Serves a read-only view of the HoleType lookup table: a filtered, paged and sorted list and an
 * unpaged list for dropdowns. Both actions project ID and Name from the unit of work's HoleTypes
 * repository into DrillBase.HoleType view models and return them as JSON. The list action filters,
 * counts, pages and then sorts in that order, keyed on the Name column.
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
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class HoleTypeController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;

        public HoleTypeController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        #region Gets
        [HttpGet]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {
            var allHoleTypes = _unitofWork.HoleTypes.GetAll();

            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                // The filter text is matched as a substring of Name; null, empty and the literal
                // "null" skip this step.
                allHoleTypes = allHoleTypes.Where(w => w.Name.Contains(HeaderHelper.filter));
            }

            // The filtered count is taken before paging and returned as TotalCount.
            var TotalCount = allHoleTypes.Count();

            //Paging
            if (HeaderHelper.pageSize > 0)
            {
                // A positive pageSize orders by Name (descending only for sortColumnName "Name"
                // with a sortOrder other than "asc") and then skips TakeIndex rows and takes
                // pageSize rows.
                allHoleTypes = (HeaderHelper.sortColumnName == "Name" && HeaderHelper.sortOrder != "asc" ? allHoleTypes.OrderByDescending(o => o.Name) : allHoleTypes.OrderBy(o => o.Name)).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);

            }

            //sorting
            if (HeaderHelper.sortColumnName == "Name")
            {
                // Running after Skip/Take, this ordering affects only the current page; without
                // paging it orders the full list.
                if (HeaderHelper.sortOrder == "asc")
                {
                    allHoleTypes = allHoleTypes.OrderBy(o => o.Name);
                }
                else
                {
                    allHoleTypes = allHoleTypes.OrderByDescending(o => o.Name);
                }
            }




            List<Infrastructure.ViewModels.DrillBase.HoleType> AllHoleType = allHoleTypes.Select(s => new Infrastructure.ViewModels.DrillBase.HoleType()
            {
                ID = s.ID,
                Name = s.Name
            }).ToList();

            var res = await Task.Run(() => {
                return Json(new { Data = AllHoleType, TotalCount = TotalCount });
            });

            return res;
        }


        // GET: api/HoleType/GetForCombo
        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {
            // The projection runs first and the ordering is on the view model's Name, with no
            // ToList, so the query is enumerated when the JSON result is written.
            var allHoleTypes =
                _unitofWork.HoleTypes.GetAll().Select(s=> new Infrastructure.ViewModels.DrillBase.HoleType()
                {
                    ID = s.ID,
                    Name = s.Name
                }).OrderBy(o => o.Name);

            var res = await Task.Run(() => { return Json(allHoleTypes); });

            return res;
        }
        #endregion Gets
    }
}
