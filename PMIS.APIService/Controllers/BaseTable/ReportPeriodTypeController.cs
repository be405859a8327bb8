/*
 * Exposes HTTP endpoints to list, fetch, create, update and delete report period types through the
 * ReportPeriodTypes repository of the injected unit of work. The paged list reads its filter, page
 * size and skip count from headers, matches on name, counts the matches, then cuts one page and
 * returns it with that count. The combo endpoint sends every record sorted by name as a plain
 * array. The list and single-record reads project ID, Name, DayCount and isPersian explicitly,
 * whereas combo, create and update use AutoMapper. Each write is committed with Complete, and a
 * result of 0 or invalid input yields 400.
 */
using System.Collections.Generic;
using System.Linq;
using PMIS.APIService.HelperClass;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;
using AutoMapper;
using PMIS.Domain.Repository;
using PMIS.Infrastructure.ViewModels.BaseTable;

namespace PMIS.APIService.Controllers.BaseTable
{
    /// <summary>
    /// Callers must be authenticated, and cross-origin access follows the PMISPolicy CORS policy.
    /// </summary>
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class ReportPeriodTypeController : Controller
    {
        #region Variables
        /// <summary>
        /// Gives access to the ReportPeriodTypes repository and to Complete, which commits changes
        /// and returns the count every write checks against zero.
        /// </summary>
        private readonly IUnitOfWork _unitofWork;
        /// <summary>
        /// Maps between the ReportPeriodType view model and the domain entity for the combo list,
        /// creation and update.
        /// </summary>
        private readonly IMapper _mapper; 
        #endregion

        public ReportPeriodTypeController(IMapper mapper,
                                    IUnitOfWork unitOfWork,
                                    IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        #region Get
        // GET: api/ReportPeriodType
        [HttpGet]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {
            var Models = _unitofWork.ReportPeriodTypes
                .GetAll();

            // A filter header that is missing, empty or holding the literal string "null" leaves
            // the query unfiltered.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                Models = Models.Where(w => w.Name.Contains(HeaderHelper.filter));
            }

            // Taken before Skip and Take, so the client sees how many records match overall: 12
            // matches with pageSize 5 and TakeIndex 10 give two items and TotalItemsCount 12.
            int TotalCount = Models.Count();
            // Zero or a negative pageSize returns every match; otherwise records are ordered by
            // Name first so Skip and Take cut consistent pages.
            if (HeaderHelper.pageSize > 0)
            {
                Models = Models.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }

            // Only these four fields reach the client, and the second OrderBy keeps the unpaged
            // response ordered by name too.
            var AllReportPeriodType = Models
                .Select(s =>
                new ReportPeriodType
                {
                    ID = s.ID,
                    Name = s.Name,
                    DayCount = s.DayCount,
                    isPersian = s.isPersian,
                })
                .OrderBy(o => o.Name)
                .ToList();

            var result = await Task.Run(() =>
            {
                return Json(
                    new
                    {
                        Data = AllReportPeriodType,
                        TotalItemsCount = TotalCount
                    });
            });

            return result;
        }
        #endregion

        #region GetForCombo
        // GET: api/ReportPeriodType/GetForCombo
        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {
            var Models = _unitofWork.ReportPeriodTypes
                .GetAll();

            // The full table is mapped without filter or paging, and the response is the list
            // itself rather than a Data and total wrapper.
            var AllReportPeriodType = _mapper.Map<List<ReportPeriodType>>(Models
                .OrderBy(o => o.Name)
                );

            var result = await Task.Run(() =>
            {
                return Json(
                    AllReportPeriodType);
            });

            return result;
        }
        #endregion

        #region Get object
        // GET api/ReportPeriodType/5
        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            var Model = _unitofWork.ReportPeriodTypes
                .Get(ID);

            // Fields are copied by hand here, so a new field on the view model also has to be
            // added to this block and to the list projection.
            var ReportPeriodType = new ReportPeriodType
            {
                ID = Model.ID,
                Name = Model.Name,
                DayCount = Model.DayCount,
                isPersian = Model.isPersian,
            };

            var result = await Task.Run(() =>
            {
                return Json(ReportPeriodType);
            });

            return result;
        }
        #endregion

        #region Post
        // POST api/ReportPeriodType
        [HttpPost]
        public async Task<IActionResult> Post([FromBody]ReportPeriodType ReportPeriodType)
        {
            if (!ModelState.IsValid)
            {
                return await Task.Run(() =>
            {
                return BadRequest();
            });
            }

            // The posted view model becomes a new domain entity, and the ID sent back is read from
            // it after Complete.
            var _ReportPeriodType = _mapper.Map<Domain.Entities.BaseTable.ReportPeriodType>(ReportPeriodType);

            _unitofWork.ReportPeriodTypes.Add(_ReportPeriodType);
            // A count of 0 from Complete means the insert is reported to the caller as 400.
            if (_unitofWork.Complete() == 0)
            {
                return await Task.Run(() =>
            {
                return BadRequest();
            });
            }

            var result = await Task.Run(() =>
            {
                return Json(_ReportPeriodType.ID);
            });

            return result;
        }
        #endregion

        #region Put
        // PUT api/ReportPeriodType/5
        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody]ReportPeriodType ReportPeriodType)
        {
            if (!ModelState.IsValid)
            {
                return await Task.Run(() =>
            {
                return BadRequest();
            });
            }

            // The record to change comes from the route ID; mapping onto the loaded instance
            // updates it in place before Complete commits it.
            var _ReportPeriodType = _unitofWork.ReportPeriodTypes.Get(ID);
            _mapper.Map(ReportPeriodType, _ReportPeriodType);

            // If Complete returns 0, the update answers 400 instead of the ID.
            if (_unitofWork.Complete() == 0)
            {
                return await Task.Run(() =>
            {
                return BadRequest();
            });
            }

            var result = await Task.Run(() =>
            {
                return Json(_ReportPeriodType.ID);
            });

            return result;

        }
        #endregion

        #region Delete
        // DELETE api/ReportPeriodType/5
        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // An ID of 0 gets 400 immediately, before the repository is touched.
            if (ID == 0)
            {
                return await Task.Run(() =>
                    {
                        return BadRequest();
                    });
            }

            var _ReportPeriodType = _unitofWork.ReportPeriodTypes.Get(ID);
            _unitofWork.ReportPeriodTypes.Remove(_ReportPeriodType);

            // Success is judged only by a nonzero result from Complete, after which an empty 200
            // is sent.
            if (_unitofWork.Complete() == 0)
            {
                return await Task.Run(() =>
            {
                return BadRequest();
            });
            }

            var result = await Task.Run(() =>
            {
                return Ok();
            });

            return result;
        } 
        #endregion
    }
}
