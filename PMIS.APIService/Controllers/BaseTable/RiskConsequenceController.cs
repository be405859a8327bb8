/*
 * Serves authorized, CORS-enabled HTTP endpoints under api/RiskConsequence that read and change
 * RiskConsequence rows through the unit of work's RiskConsequences repository. Reads turn entities
 * into the view model carrying ID, Name and RiskConsequenceDisabled, either by hand or through the
 * injected mapper. Writes map the view model onto an entity and then call Complete(true) on the
 * unit of work, treating a zero result as failure and answering BadRequest. Repository work runs
 * synchronously in each action, and Task.Run only wraps the building of the response.
 */
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PMIS.APIService.HelperClass;
using PMIS.Domain.Entities.BaseTable;
using PMIS.Domain.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PMIS.APIService.Controllers.BaseTable
{
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class RiskConsequenceController : Controller
    {

        /// <summary>
        /// Unit of work that exposes the repository and commits pending changes through Complete.
        /// </summary>
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;
        public RiskConsequenceController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }


        #region Get All 

        [HttpGet]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {
            var AllRiskConsequences = _unitofWork.RiskConsequences.GetAll();

            // The filter is skipped when it is missing, empty or the literal text "null", so a
            // client sending "null" gets the unfiltered list.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                AllRiskConsequences = AllRiskConsequences.Where(w => w.Name.Contains(HeaderHelper.filter));
            }
            // Counted after filtering but before paging, so count reports every match rather than
            // only the returned page.
            int TotalCount = AllRiskConsequences.Count();

            // Paging applies only when pageSize is positive, and ordering by Name before Skip and
            // Take keeps pages consistent. For example, with 25 matches, a pageSize of 10 and a
            // TakeIndex of 10, rows 11 to 20 come back with count 25, while a pageSize of 0
            // returns all 25.
            if (HeaderHelper.pageSize > 0)
            {
                AllRiskConsequences = AllRiskConsequences.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }


            // The projection is sorted by Name again so the unpaged path is ordered as well.
            var RiskConsequences = AllRiskConsequences.Select(s => new Infrastructure.ViewModels.BaseTable.RiskConsequence()
            {
                ID = s.ID,
                Name = s.Name,
                RiskConsequenceDisabled = s.RiskConsequenceDisabled
            }).OrderBy(o => o.Name).ToList();

            return await Task.Run(() =>
            {
                return Json(new { RiskConsequences = RiskConsequences, count = TotalCount });
            });
        }


        #endregion  


        #region Service
        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {
            // Returns every row, unfiltered and unpaged, ordered by name and converted by the
            // mapper instead of by hand.
            var RiskConsequences = _unitofWork.RiskConsequences.GetAll().OrderBy(o => o.Name);
            var AllRiskConsequences = _mapper.Map<List<Infrastructure.ViewModels.BaseTable.RiskConsequence>>(RiskConsequences);
            return await Task.Run(() =>
            {
                return Json(AllRiskConsequences);
            });
        }
        #endregion


        #region Get By ID
        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {

            var RiskConsequencefromRepo = _unitofWork.RiskConsequences.Get(ID);
            var RiskConsequence = new Infrastructure.ViewModels.BaseTable.RiskConsequence()
            {
                ID = RiskConsequencefromRepo.ID,
                Name = RiskConsequencefromRepo.Name,
                RiskConsequenceDisabled = RiskConsequencefromRepo.RiskConsequenceDisabled
            };

            return await Task.Run(() =>
            {
                return Json(RiskConsequence);
            });
        }
        #endregion

        #region Add
        [HttpPost]

        public async Task<IActionResult> Post([FromBody] Infrastructure.ViewModels.BaseTable.RiskConsequence RiskConsequence)
        {
            if (!ModelState.IsValid)
            {
                return await Task.Run(() =>
                {
                    return BadRequest();
                });
            }

            // The mapper builds a new entity from the posted view model, and it is stored only
            // when Complete runs below.
            var _RiskConsequence = _mapper.Map<RiskConsequence>(RiskConsequence);
            _unitofWork.RiskConsequences.Add(_RiskConsequence);

            if (_unitofWork.Complete(true) == 0)
            {
                return await Task.Run(() =>
                {
                    return BadRequest();
                });
            }

            return await Task.Run(() =>
            {
                // The ID is read after Complete, so the response carries the entity's ID as it
                // stands after saving.
                return Json(_RiskConsequence.ID);
            });
        }

        #endregion

        #region Update

        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody] Infrastructure.ViewModels.BaseTable.RiskConsequence RiskConsequence)
        {
            if (!ModelState.IsValid)
            {
                return await Task.Run(() =>
                {
                    return BadRequest();
                });
            }

            // The row is chosen by the route ID, and the body is mapped onto that loaded entity in
            // place instead of creating a new one.
            var _RiskConsequence = _unitofWork.RiskConsequences.Get(ID);
            _mapper.Map(RiskConsequence, _RiskConsequence);

            if (_unitofWork.Complete(true) == 0)
            {
                return await Task.Run(() =>
                {
                    return BadRequest();
                });
            }

            return await Task.Run(() =>
            {
                return Json(_RiskConsequence.ID);
            });
        }

        #endregion

        #region Delete
        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // An ID of 0 is rejected before any lookup or removal takes place.
            if (ID == 0)
            {
                return await Task.Run(() =>
                {
                    return BadRequest();
                });
            }

            var _RiskConsequence = _unitofWork.RiskConsequences.Get(ID);
            _unitofWork.RiskConsequences.Remove(_RiskConsequence);


            // The removal is committed here, and a zero result from Complete is reported as
            // BadRequest instead of Ok.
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
