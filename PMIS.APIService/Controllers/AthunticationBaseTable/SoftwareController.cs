/*
 * Serves authorized HTTP endpoints to list, read, create, update and delete software records,
 * mapping between the Software view model and the domain Software entity. Listing counts all
 * records, optionally pages them by header values, and returns them as view models with the total.
 * Each write stages its change on the unit of work, then returns the record's ID, or 400 when
 * Complete(true) yields zero. IDs here are int and are passed straight to the repository.
 */
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PMIS.APIService.HelperClass;
using PMIS.Domain.Repository;
using PMIS.Infrastructure;
using PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.Software;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PMIS.APIService.Controllers.AthunticationBaseTable
{
    [Authorize]
    [Route("api/[controller]")]
    [ApiController]
    [EnableCors("PMISPolicy")]
    public class SoftwareController : Controller
    {
        /// <summary>
        /// Every action uses this unit of work, and the writes commit through its Complete(true).
        /// </summary>
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;
        public SoftwareController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        /// <summary>
        /// select all Software, paged by the header values
        /// </summary>
        /// <param name="HeaderHelper"></param>
        /// <returns></returns>
        [HttpGet]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {
            // No filter is applied, so the count taken next is the total number of software
            // records.
            var _Softwares = _unitofWork.Softwares.GetAll(0, 0, null);
            var TotalCount = _Softwares.Count();
            // A pageSize of zero or less skips paging, so every record is returned.
            if (HeaderHelper.pageSize > 0)
            {
                _Softwares = _Softwares.Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }
            // Domain entities are mapped to the Software view model before they are serialized.
            var AllSoftware = _mapper.Map<List<Software>>(_Softwares);
            JsonResult result = await Task.Run(() => Json(new { Payload = AllSoftware, TotalCount = TotalCount }));
            return result;
        }

        /// <summary>
        /// This method will call when we want to get one software by specified ID 
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            // The int ID is passed to the repository directly, with no MyType.CInt conversion.
            var _Software = _unitofWork.Softwares.Get(ID);
            var Software = _mapper.Map<Software>(_Software);
            JsonResult result = await Task.Run(() => Json(Software));
            return result;
        }

        /// <summary>
        /// This method will call when we want to add a data
        /// </summary>
        /// <param name="Software"> Software model</param>
        /// <returns></returns>
        [HttpPost]
        public async Task<IActionResult> Post([FromBody] Software Software)
        {
            if (ModelState == null || !ModelState.IsValid)
            {
                BadRequestResult br_result = await Task.Run(() => BadRequest());
                return br_result;
            }
            // The entity type is fully qualified because the imported view model is also named
            // Software.
            var _Software = _mapper.Map<PMIS.Domain.Entities.Athuntication.AthunticationBaseTable.Software>(Software);
            _unitofWork.Softwares.Add(_Software);
            // A zero result from Complete is treated as a failed save and answered with 400.
            if (_unitofWork.Complete(true) == 0)
            {
                BadRequestResult br_resultt = await Task.Run(() => BadRequest());
                return br_resultt;
            }
            OkObjectResult result = await Task.Run(() => Ok(_Software.ID));
            return result;
        }


        /// <summary>
        /// This method will call when we want to modify a data 
        /// </summary>
        /// <param name="ID">specified id</param>
        /// <param name="Software">Software model</param>
        /// <returns></returns>
        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody] Software Software)
        {
            if (ModelState == null || !ModelState.IsValid)
            {
                BadRequestResult br_result = await Task.Run(() => BadRequest());
                return br_result;
            }
            // The loaded entity is updated in place by the mapper so Complete saves the changes to
            // the existing record.
            var _Software = _unitofWork.Softwares.Get(ID);
            _mapper.Map(Software, _Software);
            if (_unitofWork.Complete(true) == 0)
            {
                BadRequestResult br_resultt = await Task.Run(() => BadRequest());
                return br_resultt;
            }
            OkObjectResult result = await Task.Run(() => Ok(_Software.ID));
            return result;
        }

        /// <summary>
        /// This method will call when we want to delete a data by specified ID 
        /// </summary>
        /// <param name="ID">specified id</param>
        /// <returns></returns>
        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // ID 0 is rejected before any lookup or removal is attempted.
            if (ID == 0)
            {
                BadRequestResult br_result = await Task.Run(() => BadRequest());
                return br_result;
            }
            var Software = _unitofWork.Softwares.Get(ID);
            _unitofWork.Softwares.Remove(Software);
            if (_unitofWork.Complete(true) == 0)
            {
                BadRequestResult br_resultt = await Task.Run(() => BadRequest());
                return br_resultt;
            }
            // The deleted record's ID is returned so the caller can confirm the removal.
            OkObjectResult result = await Task.Run(() => Ok(Software.ID));
            return result;
        }
    }
}
