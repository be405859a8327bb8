/*
 * Serves the HTTP endpoints for a solution's history entries: a paged grid filtered by description
 * text, a check of whether the current user may change that history, a single-entry read, create
 * and delete. Permission for changes comes from SolutionHistoryExtend. Post stamps the view model
 * with the caller's GUID and relies on the Code and Message that SaveData returns. Delete asks
 * UserAllowToChangeHistory before removing the entry. Wherever a caller is needed, it is taken
 * from the authenticated principal.
 */
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PMIS.APIService.HelperClass;
using PMIS.Domain.Entities.Problem;
using PMIS.Domain.Repository;
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.Problem;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace PMIS.APIService.Controllers.BaseTable
{
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class SolutionHistoryController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;

        public SolutionHistoryController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        #region Select

        /// <summary>
        /// Returns one page of a solution's history with the count of all matches before paging.
        /// </summary>
        [HttpGet]
        [Route("GetAllSolutionHistoryBySolutionGUIDForGrid/{SolutionGUID}")]
        public async Task<IActionResult> GetAllSolutionHistoryBySolutionGUIDForGrid(Guid SolutionGUID, [FromHeader] HeaderHelper HeaderHelper)
        {

            var AllSolutionHistory = _unitofWork.SolutionHistoryExtend.GetBySolutionGUID(SolutionGUID);

            // The filter is a substring match on Description; null, the literal string "null" and
            // the empty string all mean no filter.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                AllSolutionHistory = AllSolutionHistory.Where(w => w.Description.Contains(HeaderHelper.filter));
            }

            int TotalCount = AllSolutionHistory.Count();
            // Entries are sorted newest-ID-first only when paging. With pageSize 0 or less, the
            // order from GetBySolutionGUID is kept.
            if (HeaderHelper.pageSize > 0)
            {
                AllSolutionHistory = AllSolutionHistory.OrderByDescending(o => o.ID).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }


            var s = await Task.Run(() =>
            {
                return Json(new { list = AllSolutionHistory, totalCount = TotalCount });
            });

            return s;
        }

        [HttpGet]
        [Route("UserCanModifySolutionHistory/{SolutionGUID}/{UserGUID}")]
        public async Task<IActionResult> UserCanModifySolutionHistory(Guid SolutionGUID, Guid UserGUID)
        {

            // The permission is checked for the authenticated user, not for the UserGUID route
            // segment.
            var AllSolutionHistory = _unitofWork.SolutionHistoryExtend.UserAllowToChangeHistory(SolutionGUID, HttpContext.User.GetUserGUID());

            var s = await Task.Run(() =>
            {
                // The boolean is sent to the client as 1 or 0.
                return Json(AllSolutionHistory == true ? 1 : 0);
            });

            return s;
        }
        #endregion

        #region Get
        [HttpGet("{GUID}")]
        public async Task<IActionResult> Get(Guid GUID)
        {
            var o = _unitofWork.SolutionHistoryExtend.GetByGUID(GUID);

            Infrastructure.ViewModels.Problem.SolutionHistory SolutionHistory = new Infrastructure.ViewModels.Problem.SolutionHistory()
            {
                GUID = o.GUID,
                SolutionStatusID = o.SolutionStatusID,
                CompletionDate = o.CompletionDate,
                Description = o.Description,
                isForecast = o.isForecast
            };
            var s = await Task.Run(() => { return Json(SolutionHistory); });

            return s;
        }
        #endregion

        #region Post
        [HttpPost]
        public async Task<IActionResult> Post([FromBody] Infrastructure.ViewModels.Problem.SolutionHistory SolutionHistory)
        {
            if (!ModelState.IsValid)
            {
                return await Task.Run(() => { return BadRequest(); });
            }

            // UserGUID is overwritten with the authenticated user before saving, so any value sent
            // by the client is discarded.
            SolutionHistory.UserGUID = HttpContext.User.GetUserGUID();
            var ErrorMessage = _unitofWork.SolutionHistoryExtend.SaveData(SolutionHistory);

            // SaveData signals failure with a Code above 0, and its Message becomes the
            // bad-request body. On success, the Message is returned inside an Ok object.
            if (ErrorMessage.Code > 0)
            {
                return await Task.Run(() => { return BadRequest(ErrorMessage.Message); });
            }
            else
            {
                var s = await Task.Run(() => { return Ok(new { Message = ErrorMessage.Message }); });
                return s;
            }

        }
        #endregion

        #region Delete
        [HttpDelete("{GUID}")]
        public async Task<IActionResult> Delete(Guid GUID)
        {
            var _SolutionHistory = _unitofWork.SolutionHistoryExtend.GetByGUID(GUID);
            // The permission is checked against the owning solution's GUID rather than the entry
            // itself.
            if (_SolutionHistory != null && !_unitofWork.SolutionHistoryExtend.UserAllowToChangeHistory(_SolutionHistory.Solution.GUID, HttpContext.User.GetUserGUID()))
            {
                return await Task.Run(() => { return BadRequest("شما مجاز به انجام این عملیات نمی باشید."); });
            }

            _unitofWork.SolutionHistories.Remove(_SolutionHistory);
            // A zero count from Complete means the removal was not saved and is reported as a bad
            // request.
            if (_unitofWork.Complete(true) == 0)
            {
                return await Task.Run(() => { return BadRequest(); });
            }
            else
            {
                var s = await Task.Run(() => { return Ok(); });
                return s;
            }

        }
        #endregion
    }
}
