/*
 * Serves the api/RiskStatus endpoints that list, fetch, create, update and delete risk status
 * records. Each action goes through the RiskStatuss repository on the injected unit of work. Each
 * write action changes the repository, then calls Complete and turns a zero result into a 400
 * response. Read actions build view models either by copying ID, Name and RiskStatusDisabled by
 * hand or through AutoMapper, and return JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using AutoMapper;
using PMIS.Infrastructure.ViewModels;
using System.Security.Cryptography;

using PMIS.Infrastructure;
using Microsoft.EntityFrameworkCore;

using PMIS.APIService.HelperClass;
using PMIS;
using PMIS.Domain.Repository;
using PMIS.Domain.Entities.BaseTable;
using PMIS.Infrastructure.ViewModels.BaseTable;

namespace PMIS.APIService.Controllers.BaseTable
{
    /// <summary>
    /// Every action requires an authenticated caller and applies the PMISPolicy CORS policy, and
    /// the route takes its segment from the class name.
    /// </summary>
    [Authorize]
    [Route("api/[controller]")]

    [EnableCors("PMISPolicy")]
    public class RiskStatusController : Controller
    {

        /// <summary>
        /// The one unit of work that all actions share for both reading and saving within a
        /// request.
        /// </summary>
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;

        //constructor
        public RiskStatusController(IMapper mapper, IUnitOfWork unitOfWork,
            IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

 
        #region "Get"

        [HttpGet]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {

            var query = _unitofWork.RiskStatuss.GetAll(0, 0, null);
            // The literal text "null" counts as no filter, along with null and empty, so a header
            // sent as "null" returns every record.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                query = query.Where(w => w.Name.Contains(HeaderHelper.filter));
            }

            // The count is taken after filtering but before paging, so with 45 matches and
            // pageSize 10 the client gets totalCount 45 and at most 10 items.
            int TotalCount = query.Count();
            // A pageSize of zero or less skips paging and returns all filtered rows; otherwise
            // TakeIndex rows are skipped before taking pageSize rows.
            if (HeaderHelper.pageSize > 0)
                query = query.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);

            //--Data

            List<Infrastructure.ViewModels.BaseTable.RiskStatus> AllRiskStatus = query.Select(s => new Infrastructure.ViewModels.BaseTable.RiskStatus { ID = s.ID, Name = s.Name, RiskStatusDisabled = s.RiskStatusDisabled }).OrderBy(o => o.Name).ToList();


            return await Task.Run(() => Json(new { items = AllRiskStatus, totalCount = TotalCount }));
        }

  
        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {
            var query = _unitofWork.RiskStatuss.GetAll(0, 0, null);
            // Returns every record sorted by name, with no filter or paging, and lets AutoMapper
            // build the view models.
            List<Infrastructure.ViewModels.BaseTable.RiskStatus> AllRiskStatus = _mapper.Map<List<Infrastructure.ViewModels.BaseTable.RiskStatus>>(query.OrderBy(o => o.Name)); ;


            return await Task.Run(() => Json(AllRiskStatus));
        }


        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            Domain.Entities.BaseTable.RiskStatus m = _unitofWork.RiskStatuss.Get(ID);
            // Only the three fields are copied into the view model returned for the requested ID.
            Infrastructure.ViewModels.BaseTable.RiskStatus mm = new Infrastructure.ViewModels.BaseTable.RiskStatus { ID = m.ID, Name = m.Name, RiskStatusDisabled = m.RiskStatusDisabled };

            return await Task.Run(() => Json(mm));
        }

        #endregion


        #region "Post"

        [HttpPost]
        public async Task<IActionResult> Post([FromBody] Infrastructure.ViewModels.BaseTable.RiskStatus RiskStatus)
        {
            // An invalid body is rejected before anything is mapped or added to the repository.
            if (!ModelState.IsValid)
                return await Task.Run(() => BadRequest());

            Domain.Entities.BaseTable.RiskStatus _RiskStatus = _mapper.Map<Domain.Entities.BaseTable.RiskStatus>(RiskStatus);
            _unitofWork.RiskStatuss.Add(_RiskStatus);

            // A zero from Complete is treated as nothing saved and reported as a 400.
            if (_unitofWork.Complete() == 0)
                return await Task.Run(() => BadRequest());


            // The ID is read after Complete, so a key set during the save is what the client
            // receives.
            return await Task.Run(() => Json(_RiskStatus.ID));
        }


        #endregion


        #region "Put"

        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody] Infrastructure.ViewModels.BaseTable.RiskStatus RiskStatus)
        {
            if (!ModelState.IsValid)
                return await Task.Run(() => BadRequest());

            Domain.Entities.BaseTable.RiskStatus _RiskStatus = _unitofWork.RiskStatuss.Get(ID);

            // Maps the body onto the entity loaded for the route ID rather than creating a new
            // one, so saving updates that record.
            _mapper.Map(RiskStatus, _RiskStatus);

          
            if (_unitofWork.Complete() == 0)
                return await Task.Run(() => BadRequest());

            return await Task.Run(() => Json(_RiskStatus.ID));
        }


        #endregion

        #region "Delete"

        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // An ID of zero is refused before any lookup or removal.
            if (ID == 0)
                return await Task.Run(() => BadRequest());

            Domain.Entities.BaseTable.RiskStatus RiskStatus = _unitofWork.RiskStatuss.Get(ID);
            _unitofWork.RiskStatuss.Remove(RiskStatus);

            if (_unitofWork.Complete() == 0)
                return await Task.Run(() => BadRequest());

            // A successful delete returns 200 with no body.
            return await Task.Run(() => Ok());
        }

        #endregion

    }
}
