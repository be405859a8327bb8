/*
 * Serves the api/RiskType endpoints that read and maintain risk type records. Each action works
 * through the RiskTypes repository on the injected unit of work. Create, update and delete call
 * Complete after changing the repository and answer 400 when it returns zero. List and
 * single-record reads copy ID, Name and RiskTypeDisabled into view models, while the combo list
 * uses AutoMapper.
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
    /// Callers must be authenticated, cross-origin requests follow the PMISPolicy CORS policy, and
    /// the route segment comes from the class name.
    /// </summary>
    [Authorize]
    [Route("api/[controller]")]

    [EnableCors("PMISPolicy")]
    public class RiskTypeController : Controller
    {

        /// <summary>
        /// Every action reads and saves through this single unit of work.
        /// </summary>
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;

        #region "Constructor"
        //constructor
        public RiskTypeController(IMapper mapper, IUnitOfWork unitOfWork,
            IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }
        #endregion

        #region "Get"

        [HttpGet]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {

            var query = _unitofWork.RiskTypes.GetAll(0, 0, null);
            // Null, empty and the literal string "null" all mean no filter; any other value keeps
            // only names containing it.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                query = query.Where(w => w.Name.Contains(HeaderHelper.filter));
            }

            // The total is counted on the filtered query before Skip and Take, so with 23 matches
            // and pageSize 5 the response carries totalCount 23 beside at most 5 items.
            int TotalCount = query.Count();
            // Paging happens only when pageSize is positive, skipping TakeIndex rows and then
            // taking pageSize rows.
            if (HeaderHelper.pageSize > 0)
                query = query.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);

            //--Data

            List<PMIS.Infrastructure.ViewModels.BaseTable.RiskType> AllRiskType = query
                .Select(s => new PMIS.Infrastructure.ViewModels.BaseTable.RiskType { ID = s.ID, Name = s.Name, RiskTypeDisabled = s.RiskTypeDisabled }).OrderBy(o => o.Name).ToList();


            // The response object pairs the page of items with the unpaged total.
            return await Task.Run(() => Json(new { items = AllRiskType, totalCount = TotalCount }));
        }

  
        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {
            //--Data

            var query = _unitofWork.RiskTypes.GetAll(0, 0, null);

            // Every risk type, ordered by name, is mapped by AutoMapper, with no filter or paging,
            // for use in a dropdown.
            List<PMIS.Infrastructure.ViewModels.BaseTable.RiskType> AllRiskType = _mapper.Map<List<PMIS.Infrastructure.ViewModels.BaseTable.RiskType>>(query
                .OrderBy(o => o.Name));


            return await Task.Run(() => Json(AllRiskType));
        }


        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            Domain.Entities.BaseTable.RiskType m = _unitofWork.RiskTypes.Get(ID);
            // Builds the view model by hand from the entity fetched for the requested ID.
            PMIS.Infrastructure.ViewModels.BaseTable.RiskType mm = new PMIS.Infrastructure.ViewModels.BaseTable.RiskType { ID = m.ID, Name = m.Name, RiskTypeDisabled = m.RiskTypeDisabled };
            return await Task.Run(() => Json(mm));
        }

        #endregion

        #region "Post"

        [HttpPost]
        public async Task<IActionResult> Post([FromBody] Infrastructure.ViewModels.BaseTable.RiskType RiskType)
        {
            // A body that fails model validation gets a 400 before anything is added.
            if (!ModelState.IsValid)
                return await Task.Run(() => BadRequest());

            Domain.Entities.BaseTable.RiskType _RiskType = _mapper.Map<Domain.Entities.BaseTable.RiskType>(RiskType);
            _unitofWork.RiskTypes.Add(_RiskType);

            // When Complete reports zero saved changes, the request answers 400 instead of
            // returning an ID.
            if (_unitofWork.Complete() == 0)
                return await Task.Run(() => BadRequest());

            // Reading the ID after Complete returns any key assigned while saving.
            return await Task.Run(() => Json(_RiskType.ID));
        }


        #endregion


        #region "Put"

        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody] Infrastructure.ViewModels.BaseTable.RiskType RiskType)
        {
            if (!ModelState.IsValid)
                return await Task.Run(() => BadRequest());

            Domain.Entities.BaseTable.RiskType _RiskType = _unitofWork.RiskTypes.Get(ID);

            // Copies the body's values onto the entity loaded for the route ID, so the save
            // updates that existing record.
            _mapper.Map(RiskType, _RiskType);
          
            if (_unitofWork.Complete() == 0)
                return await Task.Run(() => BadRequest());

            return await Task.Run(() => Json(_RiskType.ID));
        }


        #endregion

        #region "Delete"

        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // Zero is refused outright as an ID before the repository is touched.
            if (ID == 0)
                return await Task.Run(() => BadRequest());

            Domain.Entities.BaseTable.RiskType RiskType = _unitofWork.RiskTypes.Get(ID);
            _unitofWork.RiskTypes.Remove(RiskType);

            // Removal takes effect through Complete, and a zero count is reported as a 400.
            if (_unitofWork.Complete() == 0)
                return await Task.Run(() => BadRequest());

            return await Task.Run(() => Ok());
        }

        #endregion

    }
}
