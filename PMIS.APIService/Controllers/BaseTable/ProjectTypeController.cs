/*
 * Exposes authorized HTTP endpoints under api/[controller] to list, fetch, create, update and
 * delete project types, including their ProjectTypeDisabled flag. The list endpoint filters by
 * name from a header, counts the matches, and then optionally returns one page sorted by name. The
 * combo endpoint maps the whole sorted set with the injected mapper. Each write goes through the
 * unit of work and ends with Complete(true), and a zero result from that call is turned into a 400
 * response.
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
    public class ProjectTypeController : Controller
    {
        /// <summary>
        /// Provides the ProjectTypes repository and the Complete call that commits staged changes.
        /// </summary>
        private readonly IUnitOfWork _unitofWork;
        /// <summary>
        /// Maps between domain project types and view models in GetForCombo, Post and Put.
        /// </summary>
        private readonly IMapper _mapper;

        public ProjectTypeController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;

        }


        [HttpGet]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {




            var list = _unitofWork.ProjectTypes.GetAll();

            // A null, empty or literal "null" header value leaves the list unfiltered.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                list = list.Where(w => w.Name.Contains(HeaderHelper.filter));
            }

            // TotalCount covers every filtered row before paging, so a client can work out the
            // number of pages.
            var TotalCount = list.Count();


            // Paging is applied only for a positive pageSize; TakeIndex is the number of rows
            // skipped, so TakeIndex 0 with pageSize 5 gives the first five names.
            if (HeaderHelper.pageSize > 0)
            {
                list = list.OrderBy(o=>o.Name).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }
            // Copies ID, Name and ProjectTypeDisabled into the view model and re-sorts by name.
            var AllProjectType = list.Select(s => new ProjectType
            {
                ID = s.ID,
                Name = s.Name,
                ProjectTypeDisabled =s.ProjectTypeDisabled
            })
             .OrderBy(o => o.Name).ToList();

            var data = await Task.Run(() => Json(new
            {
                data = AllProjectType,
                TotalCount = TotalCount
            }));
            return data;
        }


        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {

            var list = _unitofWork.ProjectTypes.GetAll().OrderBy(o => o.Name);

            // No filter or paging here; every project type is returned in name order.
            var AllProjectType = _mapper.Map<List<ProjectType>>(list);

            var data = await Task.Run(() => Json(AllProjectType));
            return data;
        }

        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            var x = _unitofWork.ProjectTypes.Get(ID);

            var ProjectType = new ProjectType
            {
                ID = x.ID,
                Name = x.Name,
                ProjectTypeDisabled = x.ProjectTypeDisabled

            };

            var data = await Task.Run(() => Json(ProjectType));
            return data;

        }


        [HttpPost]
        public async Task<IActionResult> Post([FromBody] ProjectType ProjectType)
        {
            if (!ModelState.IsValid)
            {
                return await Task.Run(() => BadRequest());
            }
            // The new entity is staged and committed, then its ID is sent back to the caller.
            var _ProjectType = _mapper.Map<Domain.Entities.BaseTable.ProjectType>(ProjectType);
            _unitofWork.ProjectTypes.Add(_ProjectType);
            // Complete returning zero is reported as 400 instead of success.
            if (_unitofWork.Complete(true) == 0)
            {
                return await Task.Run(() => BadRequest());
            }
            var result = await Task.Run(() => Json(_ProjectType.ID));
            return result;

        }

        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody] ProjectType ProjectType)
        {
            if (!ModelState.IsValid)
            {
                return await Task.Run(() => BadRequest());
            }
            // The stored entity is fetched and overwritten in place by the mapper, so Complete
            // persists the mapped fields.
            var _ProjectType = _unitofWork.ProjectTypes.Get(ID);

            _mapper.Map(ProjectType, _ProjectType);


            if (_unitofWork.Complete(true) == 0)
            {
                return await Task.Run(() => BadRequest());
            }
            var result = await Task.Run(() => Json(_ProjectType.ID));
            return result;

        }

        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // An ID of zero gets 400 without touching the repository.
            if (ID == 0)
            {
                return await Task.Run(() => BadRequest());

            }
            var lng = _unitofWork.ProjectTypes.Get(ID);
            _unitofWork.ProjectTypes.Remove(lng);
            if (_unitofWork.Complete(true) == 0)
            {
                return await Task.Run(() => BadRequest());
            }
            var result = await Task.Run(() => Ok());
            return result;
        }


    }


}
