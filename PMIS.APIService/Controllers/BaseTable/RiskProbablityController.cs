/*
 * Provides authorized, CORS-enabled HTTP endpoints under api/RiskProbablity for listing, paging,
 * looking up, adding, editing and deleting RiskProbablity rows through the unit of work's
 * RiskProbablities repository. Read actions project entities into the view model with ID, Name and
 * RiskProbablityDisabled, by hand for the list and single lookups and through the mapper for the
 * combo list. Each write maps between view model and entity, then calls Complete(true), and any
 * zero result becomes BadRequest. Task.Run wraps only the creation of each response, after the
 * synchronous repository calls have finished.
 */
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PMIS.APIService.HelperClass;
using PMIS.Domain.Entities.BaseTable;
using PMIS.Domain.Repository;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PMIS.APIService.Controllers.BaseTable
{
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class RiskProbablityController : Controller
    {
        /// <summary>
        /// Gives access to the repository and commits changes through Complete.
        /// </summary>
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;
        public RiskProbablityController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        #region Get All 

        [HttpGet]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {
            var AllRiskProbablity = _unitofWork.RiskProbablities.GetAll();

            // A missing, empty or literal "null" filter leaves the list unfiltered, and otherwise
            // only names containing the filter text remain.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                AllRiskProbablity = AllRiskProbablity.Where(w => w.Name.Contains(HeaderHelper.filter));
            }
            // The total is taken before Skip and Take, so count reflects all filtered rows, not
            // the page size.
            int TotalCount = AllRiskProbablity.Count();

            if (HeaderHelper.pageSize > 0)
            {
                // Skipped entirely when pageSize is zero or negative. Sorting by Name before
                // skipping makes page boundaries repeatable. For example, 12 matches with pageSize
                // 5 and TakeIndex 10 return the last 2 rows, with count still 12.
                AllRiskProbablity = AllRiskProbablity.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }


            // Sorted again after projection so results are ordered even when no paging was
            // applied.
            var RiskProbablities = AllRiskProbablity.Select(s => new Infrastructure.ViewModels.BaseTable.RiskProbablity()
            {
                ID = s.ID,
                Name = s.Name,
                RiskProbablityDisabled = s.RiskProbablityDisabled
            }).OrderBy(o => o.Name).ToList();

            return await Task.Run(() =>
            {
                return Json(new { RiskProbablities = RiskProbablities, count = TotalCount });
            });
        }


        #endregion  


        #region Service
        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {
            // Unfiltered and unpaged, ordered by name, for filling a selection list.
            var RiskProbablities = _unitofWork.RiskProbablities.GetAll().OrderBy(o => o.Name);
            var AllRiskProbablity = _mapper.Map<List<Infrastructure.ViewModels.BaseTable.RiskProbablity>>(RiskProbablities);
            return await Task.Run(() =>
            {
                return Json(AllRiskProbablity);
            });
        }
        #endregion


        #region Get By ID
        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {

            var RiskProbablityfromRepo = _unitofWork.RiskProbablities.Get(ID);
            var RiskProbablity = new Infrastructure.ViewModels.BaseTable.RiskProbablity()
            {
                ID = RiskProbablityfromRepo.ID,
                Name = RiskProbablityfromRepo.Name,
                RiskProbablityDisabled = RiskProbablityfromRepo.RiskProbablityDisabled
            };

            return await Task.Run(() =>
            {
                return Json(RiskProbablity);
            });
        }
        #endregion

        #region Add
        [HttpPost]

        public async Task<IActionResult> Post([FromBody] Infrastructure.ViewModels.BaseTable.RiskProbablity RiskProbablity)
        {
            if (!ModelState.IsValid)
            {
                return await Task.Run(() =>
                {
                    return BadRequest();
                });
            }

            // A new entity is built from the request body and committed by the following Complete
            // call.
            var _RiskProbablity = _mapper.Map<RiskProbablity>(RiskProbablity);
            _unitofWork.RiskProbablities.Add(_RiskProbablity);

            if (_unitofWork.Complete(true) == 0)
            {
                return await Task.Run(() =>
                {
                    return BadRequest();
                });
            }

            return await Task.Run(() =>
            {
                // Returned after Complete so the caller receives the ID of the saved row.
                return Json(_RiskProbablity.ID);
            });
        }

        #endregion

        #region Update

        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody] Infrastructure.ViewModels.BaseTable.RiskProbablity RiskProbablity)
        {
            if (!ModelState.IsValid)
            {
                return await Task.Run(() =>
                {
                    return BadRequest();
                });
            }

            // The target row comes from the route ID, and the body's values are copied onto that
            // loaded instance.
            var _RiskProbablity = _unitofWork.RiskProbablities.Get(ID);
            _mapper.Map(RiskProbablity, _RiskProbablity);

            // A zero result from Complete is treated as a failed update and answered with
            // BadRequest.
            if (_unitofWork.Complete(true) == 0)
            {
                return await Task.Run(() =>
                {
                    return BadRequest();
                });
            }

            return await Task.Run(() =>
            {
                return Json(_RiskProbablity.ID);
            });
        }

        #endregion

        #region Delete
        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // ID 0 is refused up front, so no lookup or removal is attempted for it.
            if (ID == 0)
            {
                return await Task.Run(() =>
                {
                    return BadRequest();
                });
            }

            var _RiskProbablity = _unitofWork.RiskProbablities.Get(ID);
            _unitofWork.RiskProbablities.Remove(_RiskProbablity);


            // Commits the removal, answering Ok only when Complete returns a nonzero result.
            if (_unitofWork.Complete(true) == 0)
            {
                return await Task.Run(() =>
                {
                    return BadRequest();
                });
            }

            return await Task.Run(() =>
            {
                return Ok();
            });
        }

        #endregion



    }
}
