/*
 * Serves create, read, update and delete HTTP endpoints for rig type records, reading and writing
 * through the injected unit of work. It converts between the domain entity (DM) and the view model
 * (VM), either by copying ID and Name by hand or through AutoMapper. Listing chains filter, count
 * and paging operators onto the result of GetAll before the rows are materialised. Each write
 * stages a change on the repository and then calls Complete(true), and any return of zero is
 * answered with 400 Bad Request. The class attributes require an authorized caller and apply the
 * PMISPolicy CORS policy.
 */
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PMIS.APIService.HelperClass;
using PMIS.Domain.Entities;
using PMIS.Domain.Repository;
using PMIS.Infrastructure.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VM = PMIS.Infrastructure.ViewModels.DrillBase;
using DM = PMIS.Domain.Entities.DrillBase;


namespace PMIS.APIService.Controllers.BaseTable
{
    
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class RigTypeController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;

        public RigTypeController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        /// <summary>
        /// Returns one page of rig types together with the number of rows that match the filter.
        /// The filter header is ignored when it is null, empty or the literal text "null".
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {
            var AllRigTypes = _unitofWork.RigTypes.GetAll();
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                AllRigTypes = AllRigTypes.Where(w => w.Name.Contains(HeaderHelper.filter));
            }

            // Counting after filtering but before paging makes TotalCount cover every match: 23
            // matches with pageSize 10 give a page of 10 rows and TotalCount 23.
            var TotalCount = AllRigTypes.Count();
            // A pageSize of zero or less turns paging off, so every match is returned. TakeIndex
            // is the number of rows skipped, and sorting by Name before Skip/Take keeps the page
            // boundaries consistent between calls.
            if (HeaderHelper.pageSize > 0)
                AllRigTypes = AllRigTypes.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            // Only ID and Name are projected, and the rows are sorted by Name again so the unpaged
            // result is ordered too.
            var RigType = (from s in AllRigTypes
                                  select new VM.RigType()
                                  {
                                      ID = s.ID,
                                      Name = s.Name
                                  }).OrderBy(o => o.Name).ToList();
            return await Task.Run(() =>
            {
                return Json(new JSonResultAjax<List<VM.RigType>, int>(RigType, TotalCount));
            });
        }

        /// <summary>
        /// Returns the whole list for drop-downs, with no filter or paging, sorted by Name. The
        /// mapping profile decides which fields appear.
        /// </summary>
        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {
            var AllRigTypes = _unitofWork.RigTypes.GetAll();
            var RigType = _mapper.Map<List<VM.RigType>>(AllRigTypes.OrderBy(o => o.Name));
            return await Task.Run(() =>
            {
                return Json(RigType);
            });
        }

        /// <summary>
        /// Loads a single rig type by key and copies only its ID and Name into the response.
        /// </summary>
        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            DM.RigType _RigType = _unitofWork.RigTypes.Get(ID);
            VM.RigType RigType = new VM.RigType()
            {
                ID = _RigType.ID,
                Name = _RigType.Name
            };
            return await Task.Run(() =>
            {
                return Json(RigType);
            });
        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody] VM.RigType RigType)
        {
            // An invalid body is rejected before anything is staged, so nothing reaches the
            // database.
            if (!ModelState.IsValid)
            {
                return await Task.Run(() =>
                {
                    return this.BadRequest();
                });
            }
            DM.RigType _RigType = _mapper.Map<DM.RigType>(RigType);
            _unitofWork.RigTypes.Add(_RigType);

            // Complete(true) saves the staged insert, and zero means nothing was written. On
            // success the ID is read from the entity after the save.
            if (_unitofWork.Complete(true) == 0)
            {
                return await Task.Run(() =>
                {
                    return this.BadRequest();
                });
            }
            return await Task.Run(() =>
            {
                return Json(_RigType.ID);
            });
        }

        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody] VM.RigType RigType)
        {
            if (!ModelState.IsValid)
            {
                return await Task.Run(() =>
                {
                    return this.BadRequest();
                });
            }
            // The row is chosen by the route ID, not by the body. The incoming fields are mapped
            // onto the loaded entity in place, so the following save writes them.
            DM.RigType _RigType = _unitofWork.RigTypes.Get(ID);
            _mapper.Map<VM.RigType, DM.RigType>(RigType, _RigType);
            if (_unitofWork.Complete(true) == 0)
            {
                return await Task.Run(() =>
                {
                    return this.BadRequest();
                });
            }
            return await Task.Run(() =>
            {
                return Json(_RigType.ID);
            });
        }

        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // An ID of 0 is answered with 400 before any lookup or removal.
            if (ID == 0)
            {
                return await Task.Run(() =>
                {
                    return this.BadRequest();
                });
            }
            DM.RigType _RigType = _unitofWork.RigTypes.Get(ID);
            _unitofWork.RigTypes.Remove(_RigType);

            // Zero from the save means nothing was deleted; otherwise the response is an empty
            // 200.
            if (_unitofWork.Complete(true) == 0)
            {
                return await Task.Run(() =>
                {
                    return this.BadRequest();
                });
            }
            return await Task.Run(() =>
            {
                return this.Ok();
            });
        }
    }
}
