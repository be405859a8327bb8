/*
 * Serves HTTP endpoints for company records: paged, name-filtered lists, combo lists narrowed by
 * user type or by a project's linked companies, single lookups, and create, update and delete.
 * Reads go through the unit of work's Companies repository or its project lookup. Results are
 * projected or mapped by AutoMapper into the Company view model. Writes change entities through
 * the repository and are saved with Complete(true), and a zero result from that call becomes a 400
 * response. Paged reads take their filter, page size and offset from request headers bound to
 * HeaderHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PMIS.APIService.HelperClass;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Domain.Repository;

namespace PMIS.APIService.Controllers.BaseTable
{
    /// <summary>
    /// Every action needs an authenticated caller, routes sit under api/company, and cross-origin
    /// calls follow the PMISPolicy CORS policy.
    /// </summary>
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class CompanyController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;     

        public CompanyController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        [HttpGet]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {
            var AllCompanyGetAll = _unitofWork.Companies.GetAll();
            // A header holding the literal text "null" is treated like a missing or empty filter,
            // so no name filter is applied.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null"  && HeaderHelper.filter != "")
            {
                AllCompanyGetAll = AllCompanyGetAll.Where(w => w.Name.Contains(HeaderHelper.filter));
            }
            // Counted after filtering but before paging, so the total covers every matching
            // company and the client can size its pager.
            int TotalCount = AllCompanyGetAll.Count();
            // A page size of zero or less turns paging off and returns all matches. With TakeIndex
            // 20 and pageSize 10, the companies at positions 21 to 30 in name order are returned.
            if (HeaderHelper.pageSize > 0)
            {
                AllCompanyGetAll = AllCompanyGetAll.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }
            // Ordering by name before Skip keeps page boundaries stable. The final OrderBy
            // re-sorts the projected page, and UserTypeName is read through the UserType
            // navigation.
            List<Infrastructure.ViewModels.BaseTable.Company> AllCompany = AllCompanyGetAll.Select(s => new Infrastructure.ViewModels.BaseTable.Company()
            {
                ID = s.ID,
                Name = s.Name,
                Abbreviation = s.Abbreviation,
                UserTypeID = s.UserTypeID,
                UserTypeName = s.UserType.Name,
                isDisable = s.isDisable,
            }).OrderBy(o => o.Name).ToList();
            // The response pairs the page with the total from before paging.
            var jsonResult = await Task.Run(() => Json(new JSonResultAjax<List<Infrastructure.ViewModels.BaseTable.Company>, int>(AllCompany, TotalCount)));
            return jsonResult;
        }

        /// <summary>
        /// Uses the same filter, count and paging steps as the parameterless Get, limited to one
        /// user type and returning only ID and Name.
        /// </summary>
        [HttpGet("{UserTypeID}/{ProjectGUID}")]
        public async Task<IActionResult> Get(int UserTypeID, Guid ProjectGUID, [FromHeader] HeaderHelper HeaderHelper)
        {
            var AllCompanyGetAll = _unitofWork.Companies.GetAll().Where(w => w.UserTypeID == UserTypeID); ;
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                AllCompanyGetAll = AllCompanyGetAll.Where(w => w.Name.Contains(HeaderHelper.filter));
            }
            int TotalCount = AllCompanyGetAll.Count();
            if (HeaderHelper.pageSize > 0)
            {
                AllCompanyGetAll = AllCompanyGetAll.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }
            List<Infrastructure.ViewModels.BaseTable.Company> AllCompany = AllCompanyGetAll.Select(s => new Infrastructure.ViewModels.BaseTable.Company()
            {
                ID = s.ID,
                Name = s.Name
            }).OrderBy(o => o.Name).ToList();
            var jsonResult = await Task.Run(() => Json(new JSonResultAjax<List<Infrastructure.ViewModels.BaseTable.Company>, int>(AllCompany, TotalCount)));
            return jsonResult;
        }


        [HttpGet("GetForCombo/{UserTypeID}/{ProjectGUID}")]
        public async Task<IActionResult> GetForCombo(int UserTypeID, Guid ProjectGUID)
        {
            // Companies come from the project's ProjectCompanies links rather than the whole
            // company table, so only companies attached to that project with the requested user
            // type are listed.
            Project GroundProject = _unitofWork.ProjectExtend.GetByGUID(ProjectGUID);
            var CompanyIQueryable = GroundProject.ProjectCompanies.Where(w => w.Company.UserTypeID == UserTypeID).Select(s => s.Company);

            // AutoMapper converts the name-ordered entities. There is no paging or total, only a
            // plain JSON array.
            List<Infrastructure.ViewModels.BaseTable.Company> AllCompany = _mapper.Map<List<Infrastructure.ViewModels.BaseTable.Company>>(CompanyIQueryable.OrderBy(o => o.Name));

            var jsonResult = await Task.Run(() => Json(AllCompany));
            return jsonResult;
        }

        [HttpGet("GetForComboByUserTypeID/{UserTypeID}")]
        public async Task<IActionResult> GetForComboByUserTypeID(int UserTypeID)
        {
            var AllCompanyGetAll = _unitofWork.Companies.GetAll().Where(w => w.UserTypeID == UserTypeID);

            List<Infrastructure.ViewModels.BaseTable.Company> AllCompany = _mapper.Map<List<Infrastructure.ViewModels.BaseTable.Company>>(AllCompanyGetAll.OrderBy(o => o.Name));

            var jsonResult = await Task.Run(() => Json(AllCompany));
            return jsonResult;
        }


        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            var _Company = _unitofWork.Companies.Get(ID);
            // UserTypeName is not filled in for a single lookup.
            Infrastructure.ViewModels.BaseTable.Company Company = new Infrastructure.ViewModels.BaseTable.Company()
            {
                
                ID = _Company.ID,
                Name = _Company.Name,
                Abbreviation = _Company.Abbreviation,
                isDisable = _Company.isDisable,
                UserTypeID = _Company.UserTypeID,
            };
            var jsonResult = await Task.Run(() => Json(Company));
            return jsonResult;
        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody] Infrastructure.ViewModels.BaseTable.Company Company)
        {
            if (!ModelState.IsValid)
            {
                var retBR = await Task.Run(() => BadRequest());
                return retBR;
            }
            // After mapping, Abbreviation and UserTypeID are copied explicitly and isDisable is
            // forced to false, so every new company starts enabled whatever the request sent.
            var _Company = _mapper.Map<Domain.Entities.BaseTable.Company>(Company);
            _Company.Abbreviation = Company.Abbreviation;
            _Company.isDisable = false;
            _Company.UserTypeID = Company.UserTypeID;
            _unitofWork.Companies.Add(_Company);
            // When Complete(true) returns 0, no rows were saved and the caller gets a 400 Bad
            // Request.
            if (_unitofWork.Complete(true) == 0)
            {
                var retBR = await Task.Run(() => BadRequest());
                return retBR;
            }
            var jsonResult = await Task.Run(() => Json(_Company.ID));
            return jsonResult;
        }

        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody] Infrastructure.ViewModels.BaseTable.Company Company)
        {
            Company.Abbreviation = Company.Abbreviation;
            Company.isDisable = Company.isDisable;
            Company.UserTypeID = Company.UserTypeID;
            if (!ModelState.IsValid)
            {
                var retBR = await Task.Run(() => BadRequest());
                return retBR;
            }
            // The entity is loaded by the route ID and the request's values are mapped onto it, so
            // Complete saves them to the existing row.
            var _Company = _unitofWork.Companies.Get(ID);
            _mapper.Map(Company, _Company);
            if (_unitofWork.Complete(true) == 0)
            {
                var retBR = await Task.Run(() => BadRequest());
                return retBR;
            }
            var jsonResult = await Task.Run(() => Json(_Company.ID));
            return jsonResult;
        }

        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // ID 0 is rejected before any lookup or removal.
            if (ID == 0)
            {
                var retBR = await Task.Run(() => BadRequest());
                return retBR;
            }
            var _Company = _unitofWork.Companies.Get(ID);
            _unitofWork.Companies.Remove(_Company);
            if (_unitofWork.Complete(true) == 0)
            {
                var retBR = await Task.Run(() => BadRequest());
                return retBR;
            }
            var retOk = await Task.Run(() => Ok());
            return retOk;

        }


    }
}
