/*
 * Serves HTTP endpoints under api/WorkPackageType for a paged list, a filtered combo list, single
 * reads, creation, update and deletion of work package types. Every action goes through the
 * injected unit of work's WorkPackageTypes repository and answers with JSON or a bare status.
 * Reads copy the domain entity into Infrastructure view models by hand, while Post and Put convert
 * with AutoMapper. Writes are committed by Complete(true), and a zero result from it becomes a 400
 * response. Post alone changes the incoming name before it is stored.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using AutoMapper;
using PMIS.Domain.Repository;
using PMIS.Domain.Entities.BaseTable;
using PMIS.APIService.HelperClass;

namespace PMIS.APIService.Controllers.BaseTable
{
        /// <summary>
        /// Every action requires an authenticated caller and runs under the PMISPolicy CORS policy;
        /// the route template gives api/WorkPackageType.
        /// </summary>
        [Authorize]
        [Route("api/[controller]")]
        [EnableCors("PMISPolicy")]
        public class WorkPackageTypeController : Controller
        {
                #region Fields
                /// <summary>
                /// Repository access and commit point; each write action changes WorkPackageTypes
                /// and then calls Complete on this same instance.
                /// </summary>
                private readonly IUnitOfWork _unitofWork;
                /// <summary>
                /// Used only by Post and Put to move data between the view model and the entity.
                /// </summary>
                private readonly IMapper _mapper;
                #endregion

                #region Ctors
                /// <summary>
                /// The HTTP context accessor is received from dependency injection but not kept.
                /// </summary>
                public WorkPackageTypeController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
                {
                        _mapper = mapper;
                        _unitofWork = unitOfWork;

                }

                #endregion

                #region Get

                // GET: api/WorkPackageType
                [HttpGet]
                public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
                {
                        // Starts from every work package type; unlike GetForCombo, neither the
                        // disabled flag nor IsWbs is checked on this path.
                        var AllWorkPackageTypes = _unitofWork.WorkPackageTypes.GetAll();

                        // A missing header, an empty string or the literal text "null" all mean no
                        // filter; otherwise only names containing the filter text are kept.
                        if (HeaderHelper.filter != null && HeaderHelper.filter != "null" & HeaderHelper.filter != "")
                                AllWorkPackageTypes = AllWorkPackageTypes.Where(w => (w.Name.Contains(HeaderHelper.filter)));

                        // Counted after filtering but before paging, so it reports all matches
                        // rather than the size of the returned page.
                        int TotalCount = AllWorkPackageTypes.Count();

                        // A pageSize of zero or less returns every match. Otherwise rows are
                        // sorted by name and TakeIndex rows are skipped: TakeIndex 0 with pageSize
                        // 25 returns the first 25 names.
                        if (HeaderHelper.pageSize > 0)
                                AllWorkPackageTypes = AllWorkPackageTypes.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);

                        // The list view carries only ID and Name; sorting again after the
                        // projection keeps an unpaged result in name order too.
                        var AllWorkPackageType = AllWorkPackageTypes.Select(s => new Infrastructure.ViewModels.BaseTable.WorkPackageType()
                        {
                                ID = s.ID,
                                Name = s.Name,

                        }).OrderBy(o => o.Name).ToList();

                        // Task.Run only wraps building the JsonResult; the client receives the
                        // page and the total count in one object.
                        var mc = await Task.Run(() =>
                        {
                                return Json(new
                                {
                                        AllWorkPackageType = AllWorkPackageType,
                                        TotalCount = TotalCount
                                });
                        });
                        return mc;

                }
                [HttpGet("GetForCombo/{IsWBS}")]

                public async Task<IActionResult> GetForCombo(bool IsWBS)
                {
                        // Keeps types whose IsWbs equals the route flag, that are not disabled and
                        // whose ID is above 0, and returns only ID and Name sorted by name. For
                        // example, GET api/WorkPackageType/GetForCombo/true lists the enabled WBS
                        // types and GetForCombo/false the enabled others.
                        var _AllWorkPackageType = _unitofWork.WorkPackageTypes.GetAll().Where(w => w.IsWbs == IsWBS
                               && w.WorkPackageTypeDisabled == false
                               && w.ID >0)
                                .Select(s => new Infrastructure.ViewModels.BaseTable.WorkPackageTypeForCombo()
                                {
                                        ID = s.ID,
                                        Name = s.Name
                                }
                                ).OrderBy(o => o.Name).ToList();


                        var w = await Task.Run(() =>
                         {
                                 return Json(_AllWorkPackageType);
                         });

                        return w;

                }

                // GET api/WorkPackageType/5
                [HttpGet("{ID}")]
                public async Task<IActionResult> Get(int ID)
                {
                        // Looks up the type by primary key.
                        var WorkPackageType = _unitofWork.WorkPackageTypes.Get(ID);


                        // Only ID and Name go into the response; the disabled and IsWbs values are
                        // left out.
                        var WorkPackageTypeDto = new Infrastructure.ViewModels.BaseTable.WorkPackageType()
                        {
                                ID = WorkPackageType.ID,
                                Name = WorkPackageType.Name,
                        };


                        var s = await Task.Run(() =>
                        {
                                return Json(WorkPackageTypeDto);
                        });

                        return s;

                }
                #endregion
                #region Post

                // POST api/WorkPackageType
                [HttpPost]

                public async Task<IActionResult> Post([FromBody]Infrastructure.ViewModels.BaseTable.WorkPackageType WorkPackageType)
                {
                        // Validation failures return 400 before anything is mapped or staged.
                        if (!ModelState.IsValid)
                        {
                                var o = await Task.Run(() =>
                                {
                                        return BadRequest();
                                });

                                return o;
                        }
                        // Builds a new domain entity from the posted view model; it is only staged
                        // by Add, and nothing is written until Complete.
                        var _WorkPackageType = _mapper.Map<Domain.Entities.BaseTable.WorkPackageType>(WorkPackageType);
                        // Prepends the escaped character to the name before storing it. Put maps
                        // the body onto the entity without adding it, so a name saved through Put
                        // keeps exactly the submitted text.
                        _WorkPackageType.Name = "\u202B" + _WorkPackageType.Name;
                        _unitofWork.WorkPackageTypes.Add(_WorkPackageType);
                        // Complete returning 0 is treated as nothing saved and answered with 400.
                        var success = _unitofWork.Complete(true);
                        if (success == 0)
                        {
                                var w = await Task.Run(() =>
                                {
                                        return BadRequest();
                                });

                                return w;

                        }
                        var as1 = await Task.Run(() =>
                        {
                                // Responds with the entity's ID as read after Complete has run.
                                return Json(_WorkPackageType.ID);
                        });

                        return as1;


                }
                #endregion
                #region Put

                // PUT api/WorkPackageType/5
                [HttpPut("{ID}")]
                public async Task<IActionResult> Put(int ID, [FromBody] Infrastructure.ViewModels.BaseTable.WorkPackageType WorkPackageType)
                {
                        if (!ModelState.IsValid)
                        {
                                var o = await Task.Run(() =>
                                {
                                        return BadRequest();
                                });
                                return o;
                        }

                        // The route ID chooses the stored row, and the body's values are mapped
                        // onto that loaded entity in place, so Complete saves the changes to it.
                        var _WorkPackageType = _unitofWork.WorkPackageTypes.Get(ID);
                        _mapper.Map(WorkPackageType, _WorkPackageType);
                        // A 0 result from Complete gives 400; otherwise the ID of the updated
                        // entity is returned.
                        var success = _unitofWork.Complete(true);
                        if (success == 0)
                        {
                                var w = await Task.Run(() =>
                                {
                                        return BadRequest();
                                });
                                return w;
                        }
                        var as1 = await Task.Run(() =>
                        {
                                return Json(_WorkPackageType.ID);
                        });
                        return as1;


                }
                #endregion
                #region Delete

                // DELETE api/WorkPackageType/5
                [HttpDelete("{ID}")]
                public async Task<IActionResult> Delete(int ID)
                {
                        // ID 0 is refused with 400 before any lookup.
                        if (ID == 0)
                        {
                                var o = await Task.Run(() =>
                                {
                                        return BadRequest();
                                });
                                return o;
                        }

                        // Loads the type and stages its removal; the delete is persisted only by
                        // Complete below, and a 0 result yields 400 instead of 200.
                        var WorkPackageType = _unitofWork.WorkPackageTypes.Get(ID);
                        _unitofWork.WorkPackageTypes.Remove(WorkPackageType);

                        var success = _unitofWork.Complete(true);

                        if (success == 0)
                        {
                                var w = await Task.Run(() =>
                                {
                                        return BadRequest();
                                });
                                return w;
                        }
                        var as1 = await Task.Run(() =>
                        {
                                // Success is an empty 200 response with no body.
                                return Ok();
                        });
                        return as1;
                }
                #endregion
        }
}
