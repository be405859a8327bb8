/*
 * Serves create, read, update and delete HTTP endpoints for RBS records. Each request goes through
 * the injected unit of work's RBSs repository, and writes are committed with Complete. The list
 * endpoint reads filter and paging values from request headers, filters by name, counts, pages,
 * and returns the page together with the pre-paging total. The combo endpoint returns every record
 * ordered by name. The list and single-record reads copy ID, Name and RBSDisabled into the view
 * model by hand, while combo, post and put rely on AutoMapper. Writes answer 400 when validation
 * fails or Complete returns 0.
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
    /// Every action requires an authenticated caller and runs under the PMISPolicy CORS policy.
    /// </summary>
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class RBSController : Controller
    {
        #region Variables
        /// <summary>
        /// Supplies the RBSs repository and Complete, whose integer result each write compares
        /// against zero to decide between success and 400.
        /// </summary>
        private readonly IUnitOfWork _unitofWork;
        /// <summary>
        /// Converts between the RBS view model and the domain entity in GetForCombo, Post and Put.
        /// </summary>
        private readonly IMapper _mapper; 
        #endregion

        public RBSController(IMapper mapper,
                                    IUnitOfWork unitOfWork,
                                    IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        #region Get
        // GET: api/RBS
        [HttpGet]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {
            var Models = _unitofWork.RBSs
                .GetAll();

            // The literal text "null" is treated like an absent filter, so a header carrying that
            // string returns all records.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                Models = Models.Where(w => w.Name.Contains(HeaderHelper.filter));
            }

            // Counted after filtering but before paging, so the total reflects the whole matching
            // set: with 25 matches, pageSize 10 and TakeIndex 20, five items come back with
            // TotalItemsCount 25.
            int TotalCount = Models.Count();
            // A pageSize of zero or less switches paging off and returns every match; ordering by
            // Name before Skip keeps page boundaries consistent between requests.
            if (HeaderHelper.pageSize > 0)
            {
                Models = Models.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }

            // Sorted again after projection so that the unpaged result is also ordered by name.
            var AllRBS = Models
                .Select(s =>
                new RBS
                {
                    ID = s.ID,
                    Name = s.Name,
                    RBSDisabled = s.RBSDisabled,
                })
                .OrderBy(o => o.Name)
                .ToList();

            var result = await Task.Run(() =>
            {
                return Json(
                    new
                    {
                        Data = AllRBS,
                        TotalItemsCount = TotalCount
                    });
            });

            return result;
        }
        #endregion

        #region GetForCombo
        // GET: api/RBS/GetForCombo
        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {
            var Models = _unitofWork.RBSs
                .GetAll();

            // No filter or paging applies here: the whole set is mapped and sent as a bare array
            // with no total.
            var AllRBS = _mapper.Map<List<RBS>>(Models
                .OrderBy(o => o.Name)
                );

            var result = await Task.Run(() =>
            {
                return Json(
                    AllRBS);
            });

            return result;
        }
        #endregion

        #region Get object
        // GET api/RBS/5
        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            var Model = _unitofWork.RBSs
                .Get(ID);

            var RBS = new RBS
            {
                ID = Model.ID,
                Name = Model.Name,
                RBSDisabled = Model.RBSDisabled,
            };

            var result = await Task.Run(() =>
            {
                return Json(RBS);
            });

            return result;
        }
        #endregion

        #region Post
        // POST api/RBS
        [HttpPost]
        public async Task<IActionResult> Post([FromBody]RBS RBS)
        {
            if (!ModelState.IsValid)
            {
                return await Task.Run(() =>
            {
                return BadRequest();
            });
            }

            // A new domain entity is built from the posted view model; its ID is returned only
            // after Complete has run.
            var _RBS = _mapper.Map<Domain.Entities.BaseTable.RBS>(RBS);

            _unitofWork.RBSs.Add(_RBS);
            // When Complete returns 0, the caller gets 400 instead of an ID.
            if (_unitofWork.Complete() == 0)
            {
                return await Task.Run(() =>
            {
                return BadRequest();
            });
            }

            var result = await Task.Run(() =>
            {
                return Json(_RBS.ID);
            });

            return result;
        }
        #endregion

        #region Put
        // PUT api/RBS/5
        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody]RBS RBS)
        {
            if (!ModelState.IsValid)
            {
                return await Task.Run(() =>
            {
                return BadRequest();
            });
            }

            // The route ID, not any ID in the body, picks the record; AutoMapper then copies the
            // body onto that loaded entity in place, so no Add is needed before Complete.
            var _RBS = _unitofWork.RBSs.Get(ID);
            _mapper.Map(RBS, _RBS);

            if (_unitofWork.Complete() == 0)
            {
                return await Task.Run(() =>
            {
                return BadRequest();
            });
            }

            var result = await Task.Run(() =>
            {
                return Json(_RBS.ID);
            });

            return result;

        }
        #endregion

        #region Delete
        // DELETE api/RBS/5
        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // An ID of 0 is refused before any lookup or removal is attempted.
            if (ID == 0)
            {
                return await Task.Run(() =>
                    {
                        return BadRequest();
                    });
            }

            var _RBS = _unitofWork.RBSs.Get(ID);
            _unitofWork.RBSs.Remove(_RBS);

            // A zero result from Complete turns the delete into a 400; otherwise an empty 200 is
            // returned.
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
