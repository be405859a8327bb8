/*
 * Provides create, read, update and delete endpoints for the unit of work's MCCompanies
 * repository, behind authorization and the PMISPolicy CORS policy. Read actions return MCCompany
 * view models, built by hand in the paged list and single-item read and by AutoMapper in the combo
 * list. Post and Put map incoming view models onto domain entities, then commit with
 * Complete(true). Post, Put and Delete answer 400 whenever Complete returns zero.
 */
using AutoMapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Cors;
using PMIS.Infrastructure.ViewModels.BaseTable;
using Microsoft.AspNetCore.Authorization;
using PMIS.Domain.Repository;
using PMIS.Domain.Entities.BaseTable;
using Microsoft.AspNetCore.Http;
using PMIS.APIService.HelperClass;



namespace PMIS.APIService.Controllers.BaseTable
{
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class MCCompanyController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;

        public MCCompanyController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }
        /// <summary>
        /// Paged, optionally filtered list whose settings arrive in request headers via
        /// HeaderHelper. A filter that is null, empty or the text "null" is ignored, and matching
        /// is a substring test on Name.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {
            var dbQuery = this._unitofWork.MCCompanies.GetAll();
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                dbQuery = dbQuery.Where(w => w.Name.Contains(HeaderHelper.filter));
            }
            // Taken before Skip and Take so total reports all filtered rows. For example, 12
            // matches with pageSize 5 and TakeIndex 10 return the last 2 rows by name, with total
            // 12.
            int TotalCount = dbQuery.Count();
            // When pageSize is zero or negative, no Skip or Take is applied and every filtered row
            // is returned.
            if (HeaderHelper.pageSize > 0)
            {
                dbQuery = dbQuery.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }

            // The closing OrderBy keeps name order for the unpaged case, where the earlier sort
            // never ran.
            var AllMCCompany = dbQuery.Select(s => new PMIS.Infrastructure.ViewModels.BaseTable.MCCompany
            {
                ID = s.ID,
                Name = s.Name,
                MCCompanyDisabled = s.MCCompanyDisabled
            }).OrderBy(o => o.Name).ToList();

            var result = await Task.Run(() => Json(new
            {
                data = AllMCCompany,
                total = TotalCount
            }));
            return result;
        }
        /// <summary>
        /// Returns every company ordered by name with no paging, converted by AutoMapper rather
        /// than by a hand-written projection.
        /// </summary>
        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {
            var dbQuery = this._unitofWork.MCCompanies.GetAll();
            var AllMCCompany = _mapper.Map<List<PMIS.Infrastructure.ViewModels.BaseTable.MCCompany>>(dbQuery.OrderBy(o => o.Name));
            var result = await Task.Run(() => Json(AllMCCompany));
            return result;
        }
        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            // Builds the response from ID, Name and MCCompanyDisabled only.
            var o = this._unitofWork.MCCompanies.Get(ID);
            PMIS.Infrastructure.ViewModels.BaseTable.MCCompany MCCompany = new PMIS.Infrastructure.ViewModels.BaseTable.MCCompany
            {
                ID = o.ID,
                Name = o.Name,
                MCCompanyDisabled = o.MCCompanyDisabled
            };
            var result = await Task.Run(() => Json(MCCompany));
            return result;
        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody]  PMIS.Infrastructure.ViewModels.BaseTable.MCCompany MCCompany)
        {
            if (!ModelState.IsValid)
            {
                var result1 = await Task.Run(() => BadRequest());
                return result1;
            }
            // The new entity comes from AutoMapper. The ID returned to the caller is read after
            // Complete, once the save has been attempted.
            PMIS.Domain.Entities.BaseTable.MCCompany _MCCompany = _mapper.Map<PMIS.Domain.Entities.BaseTable.MCCompany>(MCCompany);
            _unitofWork.MCCompanies.Add(_MCCompany);
            if (_unitofWork.Complete(true) == 0)
            {
                var result2 = await Task.Run(() => BadRequest());
                return result2;
            }
            var result = await Task.Run(() => Json(_MCCompany.ID));
            return result;
        }

        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody]  PMIS.Infrastructure.ViewModels.BaseTable.MCCompany MCCompany)
        {
            if (!ModelState.IsValid)
            {
                var result1 = await Task.Run(() => BadRequest());
                return result1;
            }
            // The entity is fetched by the route ID and overwritten in place by the mapper, so
            // Complete saves the edited instance.
            PMIS.Domain.Entities.BaseTable.MCCompany _MCCompany = _unitofWork.MCCompanies.Get(ID);
            _mapper.Map(MCCompany, _MCCompany);
            if (_unitofWork.Complete(true) == 0)
            {
                var result2 = await Task.Run(() => BadRequest());
                return result2;
            }
            var result = await Task.Run(() => Json(_MCCompany.ID));
            return result;
        }

        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // An ID of zero is rejected up front, before the repository is touched.
            if (ID == 0)
            {
                var result1 = await Task.Run(() => BadRequest());
                return result1;
            }

            PMIS.Domain.Entities.BaseTable.MCCompany objItem = this._unitofWork.MCCompanies.Get(ID);

            this._unitofWork.MCCompanies.Remove(objItem);
            if (_unitofWork.Complete(true) == 0)
            {
                var result2 = await Task.Run(() => BadRequest());
                return result2;
            }
            var result = await Task.Run(() => Ok());
            return result;
        }
    }
}
