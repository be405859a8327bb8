/*
 * Serves authorized HTTP create, read, update and delete endpoints for project contract types
 * under api/[controller], reading and writing through the injected unit of work. Reads return one
 * of three things: a name-filtered, paged list with a total count, a full name-sorted list for
 * combo boxes, or a single record. Writes stage a change in the repository and commit it with
 * Complete(true), and a result of zero from that commit becomes a 400 response.
 */
using PMIS.APIService.HelperClass;
using AutoMapper;
using PMIS.Infrastructure.ViewModels.BaseTable;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using PMIS.Domain.Repository;
using System;
using Microsoft.AspNetCore.Authorization;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PMIS.APIService.Controllers.BaseTable
{
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class ProjectContractTypeController : Controller
    {
        /// <summary>
        /// Gives access to the ProjectContractTypes repository and commits staged changes through
        /// Complete.
        /// </summary>
        private readonly IUnitOfWork _unitofWork;
        /// <summary>
        /// Converts between domain entities and view models in GetForCombo, Post and Put.
        /// </summary>
        private readonly IMapper _mapper;

        public ProjectContractTypeController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;

        }


        [HttpGet]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {




            var list = _unitofWork.ProjectContractTypes.GetAll();

            // The filter arrives as a header, so the literal text "null" is treated like a missing
            // value and no name filter is applied.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                list = list.Where(w => w.Name.Contains(HeaderHelper.filter));
            }

            // Counted after filtering but before paging, so TotalCount is the number of all
            // matching rows, not the size of the page returned.
            var TotalCount = list.Count();


            // A pageSize of zero or less returns every matching row. Sorting by name before Skip
            // keeps pages consistent; for example, pageSize 10 and TakeIndex 20 give the 21st to
            // 30th names.
            if (HeaderHelper.pageSize > 0)
            {
                list = list.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }
            // Projects to the view model with only ID and Name, then sorts again so the page comes
            // back in name order.
            var AllProjectContractType = list.Select(s => new ProjectContractType
            {
                ID = s.ID,
                Name = s.Name
            })
            .OrderBy(o => o.Name).ToList();

            var data = await Task.Run(() => Json(new
            {
                data = AllProjectContractType,
                TotalCount = TotalCount
            }));
            return data;
        }


        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {

            var list = _unitofWork.ProjectContractTypes.GetAll().OrderBy(o => o.Name);

            // Unlike the paged Get, the whole name-sorted list is converted by the mapper, with no
            // filter or paging.
            var AllProjectContractType = _mapper.Map<List<ProjectContractType>>(list);

            var data = await Task.Run(() => Json(AllProjectContractType));
            return data;
        }

        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            var x = _unitofWork.ProjectContractTypes.Get(ID);

            var ProjectContractType = new ProjectContractType
            {
                ID = x.ID,
                Name = x.Name

            };

            var data = await Task.Run(() => Json(ProjectContractType));
            return data;

        }


        [HttpPost]
        public async Task<IActionResult> Post([FromBody] ProjectContractType obj)
        {
            if (!ModelState.IsValid)
            {
                return await Task.Run(() => BadRequest());
            }
            // The request body is mapped to a new domain entity, which is added and saved; its ID
            // is returned after the commit.
            var _ProjectContractType = _mapper.Map<Domain.Entities.BaseTable.ProjectContractType>(obj);
            _unitofWork.ProjectContractTypes.Add(_ProjectContractType);
            // A zero result from Complete is treated as a failed save and answered with 400.
            if (_unitofWork.Complete(true) == 0)
            {
                return await Task.Run(() => BadRequest());
            }
            var result = await Task.Run(() => Json(_ProjectContractType.ID));
            return result;

        }

        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody] ProjectContractType obj)
        {
            if (!ModelState.IsValid)
            {
                return await Task.Run(() => BadRequest());
            }
            // The loaded entity is changed in place by mapping the request body onto it, so the
            // commit below saves those values.
            var _ProjectContractType = _unitofWork.ProjectContractTypes.Get(ID);

            _mapper.Map(obj, _ProjectContractType);


            if (_unitofWork.Complete(true) == 0)
            {
                return await Task.Run(() => BadRequest());
            }
            var result = await Task.Run(() => Json(_ProjectContractType.ID));
            return result;

        }

        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // ID 0 is rejected before any lookup or removal.
            if (ID == 0)
            {
                return await Task.Run(() => BadRequest());

            }
            var lng = _unitofWork.ProjectContractTypes.Get(ID);
            _unitofWork.ProjectContractTypes.Remove(lng);
            if (_unitofWork.Complete(true) == 0)
            {
                return await Task.Run(() => BadRequest());
            }
            var result = await Task.Run(() => Ok());
            return result;
        }


    }


}
