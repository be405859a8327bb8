/*
 * Exposes a project's work-package records over HTTP. It offers lookups shaped for drop-down
 * lists, a filtered and paged grid listing, and single-record read, create, update and delete.
 * Every action goes through the injected unit of work: its extended work-package queries supply
 * the data, and its Complete(true) commits writes. AutoMapper converts between the request model
 * and the domain entity. Results are built synchronously and then returned from a Task.Run
 * wrapper. Creating a project's first package also adds a whole-project package in the same
 * commit.
 */
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PMIS.APIService.HelperClass;
using PMIS.Domain.Repository;
using PMIS.Infrastructure.ViewModels.ProjectInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

// For more information on enabling Web API for empty projects, visit https://go.microsoft.com/fwlink/?LinkID=397860

namespace PMIS.APIService.Controllers.WorkPackageInfo
{
    /// <summary>
    /// Every action requires an authenticated caller and is subject to the named CORS policy, and
    /// every route is under api/WorkPackage.
    /// </summary>
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class WorkPackageController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;
        /// <summary>
        /// The HTTP context accessor is accepted here but not stored.
        /// </summary>
        public WorkPackageController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        /// <summary>
        /// The plain list route always answers 400, so listings go only through the named routes
        /// below.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {
            return await Task.Run(() =>
            {
                return BadRequest();
            });
        }

        /// <summary>
        /// GetForCombo and GetForComboByProjectGUID_IsWBS call the same repository overload with
        /// the same arguments, so both routes return identical lists.
        /// </summary>
        [HttpGet("GetForCombo/{ProjectGUID}/{isWBS}")]
        public async Task<IActionResult> GetForCombo(Guid ProjectGUID, bool isWBS)
        {
            List<WorkPackageForCombo> _AllWorkPackage = _unitofWork.WorkPackageExtend.GetAllForCombo(ProjectGUID, isWBS);
            return await Task.Run(() =>
            {
                return Json(_AllWorkPackage);
            });
        }

        [HttpGet("GetForComboByObjectGUID/{ProjectGUID}")]
        public async Task<IActionResult> GetForComboByObjectGUID(Guid ProjectGUID)
        {
            // Calls the overload that takes only the project GUID, with no WBS flag.
            List<WorkPackageForCombo> _AllWorkPackage = _unitofWork.WorkPackageExtend.GetAllForCombo(ProjectGUID);
            return await Task.Run(() =>
            {
                return Json(_AllWorkPackage);
            });
        }
        [HttpGet("GetForComboByProjectGUID_IsWBS/{ProjectGUID}/{IsWBS}")]
        public async Task<IActionResult> GetForComboByProjectGUID_IsWBS(Guid ProjectGUID, bool IsWBS)
        {
            List<WorkPackageForCombo> _AllWorkPackage = _unitofWork.WorkPackageExtend.GetAllForCombo(ProjectGUID, IsWBS);
            return await Task.Run(() =>
            {
                return Json(_AllWorkPackage);
            });
        }
        [HttpGet("GetForComboByProjectGUID_IsWBS_WithAllProject/{ProjectGUID}/{IsWBS}")]
        public async Task<IActionResult> GetForComboByProjectGUID_IsWBS_WithAllProject(Guid ProjectGUID, bool IsWBS)
        {
            // Uses the _WithAllProject variant of the combo query instead of the plain one.
            List<WorkPackageForCombo> _AllWorkPackage = _unitofWork.WorkPackageExtend.GetAllForCombo_WithAllProject(ProjectGUID, IsWBS);
            return await Task.Run(() =>
            {
                return Json(_AllWorkPackage);
            });
        }
        [HttpGet("GetAllWorkPackageByProjectGUID/{ProjectGUID}/{IsWBS}")]
        public async Task<IActionResult> GetAllWorkPackageByProjectGUID(Guid ProjectGUID, bool IsWBS, [FromHeader] HeaderHelper HeaderHelper)
        {
            var res = this._unitofWork.WorkPackageExtend.GetWorkPackageInfoByProjectGUID(ProjectGUID, IsWBS);

            // The header filter is skipped when it is missing, empty, or the literal text "null".
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                // Filtering is a substring match on Name only.
                res = res.Where(w => w.Name.Contains(HeaderHelper.filter));
            }
            // The count is taken after filtering but before paging, so the client gets the size of
            // the whole filtered set. For example, 45 matches with pageSize 10 and TakeIndex 20
            // return rows 21 to 30, with TotalCount 45.
            int TotalCount = res.Count();
            // A pageSize of zero or less returns every filtered row.
            if (HeaderHelper.pageSize > 0)
                res = res.Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);


            // The query is executed here; before this line the steps above only compose it.
            List<WorkPackageForGrid> AllWorkPackage = res.ToList();
            return await Task.Run(() =>
            {
                return Json(new
                {
                    AllWorkPackage,
                    TotalCount,
                });
            });
        }

        [HttpGet("{GUID}")]
        public async Task<IActionResult> Get(Guid GUID)
        {
            // Only these five fields are copied into the view model; ProjectGUID and any other
            // fields keep their defaults.
            PMIS.Domain.Entities.ProjectInfo.WorkPackage _WorkPackage = _unitofWork.WorkPackageExtend.GetByGUID(GUID);
            var WorkPackage = new WorkPackage()
            {
                GUID = _WorkPackage.GUID,
                Name = _WorkPackage.Name,
                WorkPackageTypeID = _WorkPackage.WorkPackageTypeID.Value,
                WorkPackageNo = _WorkPackage.WorkPackageNo,
                WpDisabled = _WorkPackage.WpDisabled.Value,
            };
            return await Task.Run(() =>
            {
                return Json(WorkPackage);
            });
        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody] WorkPackage WorkPackage)
        {
            if (!ModelState.IsValid)
            {
                return await Task.Run(() =>
                {
                    return BadRequest();
                });
            }

            // The project is resolved from the GUID in the body, and its numeric ID is what links
            // the new package to it.
            PMIS.Domain.Entities.ProjectInfo.Project project = _unitofWork.ProjectExtend.GetByGUID(WorkPackage.ProjectGUID);


            // When the project has no packages yet, a whole-project package with number "--" and
            // type 0 is queued first. It is then saved by the same Complete call as the requested
            // package.
            if (project.WorkPackages.Count() == 0)
            {
                _unitofWork.WorkPackages.Add(new PMIS.Domain.Entities.ProjectInfo.WorkPackage //اضافه کردن بسته‌ی کل پروژه
                {
                    GUID = Guid.NewGuid(),
                    ProjectID = project.ID,
                    WorkPackageNo = "--",
                    WorkPackageTypeID = 0,
                    WpDisabled = false,
                    Name = "کل پروژه",
                }); ;
            }

            // Answers 400 with a message when the repository reports that this number is already
            // defined for this type in this project.
            if (!_unitofWork.WorkPackageExtend.CheckWorkPackageNoNotDefine(WorkPackage.WorkPackageNo, WorkPackage.WorkPackageTypeID, project.ID))
            {
                return await Task.Run(() =>
                {
                    return BadRequest("این شماره بسته قبلا برای این پروژه تعریف شده است");
                });
            }

            PMIS.Domain.Entities.ProjectInfo.WorkPackage _WorkPackage = _mapper.Map<PMIS.Domain.Entities.ProjectInfo.WorkPackage>(WorkPackage);
            // The server-assigned GUID and project ID override whatever the mapped request
            // carried.
            _WorkPackage.GUID = Guid.NewGuid();
            _WorkPackage.ProjectID = project.ID;
            _unitofWork.WorkPackages.Add(_WorkPackage);
            // A commit that reports zero affected rows is answered with 400. On success the
            // entity's numeric ID is read after the commit and returned.
            if (_unitofWork.Complete(true) == 0)
            {
                return await Task.Run(() =>
                {
                    return BadRequest(); ;
                });
            }

            return await Task.Run(() =>
            {
                return Json(_WorkPackage.ID);
            });
        }

        [HttpPut("{GUID}")]
        public async Task<IActionResult> Put(Guid GUID, [FromBody] WorkPackage WorkPackage)
        {
            if (!ModelState.IsValid)
            {
                return await Task.Run(() =>
                {
                    return BadRequest();
                });
            }

            PMIS.Domain.Entities.ProjectInfo.WorkPackage _WorkPackage = _unitofWork.WorkPackageExtend.GetByGUID(GUID);
            // Mapping onto the loaded entity overwrites its fields from the body. The GUID is then
            // reset from the route, so the record keeps the identity it was fetched by.
            _mapper.Map(WorkPackage, _WorkPackage);
            _WorkPackage.GUID = GUID;

            // If the commit reports zero affected rows, the update is answered with 400; otherwise
            // it returns 200 with no body.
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

        [HttpDelete("{GUID}")]
        public async Task<IActionResult> Delete(Guid GUID)
        {
            // An empty GUID is rejected before any lookup.
            if (GUID == Guid.Empty)
            {
                return await Task.Run(() =>
                {
                    return BadRequest();
                });
            }

            PMIS.Domain.Entities.ProjectInfo.WorkPackage _WorkPackage = _unitofWork.WorkPackageExtend.GetByGUID(GUID);
            // The removal takes effect only through Complete. Zero affected rows yields 400;
            // otherwise the response is 200 with no body.
            _unitofWork.WorkPackages.Remove(_WorkPackage);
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

    }
}
