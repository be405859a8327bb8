/*
 * Serves HTTP endpoints under api/Section to list, read, create, update and delete section
 * records. Each action works through the injected unit of work's Sections repository, converts
 * between the domain entity and the Infrastructure section view model, and answers with JSON or a
 * bare status. The conversion is done by hand in the paged list and the single Get, and through
 * AutoMapper elsewhere. Writes are committed by Complete(true), and a zero result from it becomes
 * a 400 response. The paged list returns the page together with the count of all matching rows, so
 * a client can size its pager.
 */
using System.Collections.Generic;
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
        /// the route template gives api/Section.
        /// </summary>
        [Authorize]
        [Route("api/[controller]")]
        [EnableCors("PMISPolicy")]
        public class SectionController : Controller
        {
                #region Fields
                /// <summary>
                /// Repository access and commit point; each write action changes Sections and then
                /// calls Complete on this same instance.
                /// </summary>
                private readonly IUnitOfWork _unitofWork;
                /// <summary>
                /// Converts between entity and view model in GetForCombo, Post and Put.
                /// </summary>
                private readonly IMapper _mapper;
                #endregion

                #region Ctors
                /// <summary>
                /// The HTTP context accessor is received from dependency injection but not kept.
                /// </summary>
                public SectionController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
                {
                        _mapper = mapper;
                        _unitofWork = unitOfWork;

                }

                #endregion

                #region Get

                // GET: api/Section
                [HttpGet]
                public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
                {
                        // Starts from every section; the filter and paging steps below narrow this
                        // sequence.
                        var AllSections = _unitofWork.Sections.GetAll();

                        // A missing header, an empty string or the literal text "null" all mean no
                        // filter; otherwise only names containing the filter text are kept.
                        if (HeaderHelper.filter != null && HeaderHelper.filter != "null" & HeaderHelper.filter != "")
                                AllSections = AllSections.Where(w => (w.Name.Contains(HeaderHelper.filter)));

                        // Counted after filtering but before paging, so it is the number of all
                        // matches, not the length of the page.
                        int TotalCount = AllSections.Count();

                        // A pageSize of zero or less returns every match. Otherwise rows are
                        // sorted by name and TakeIndex rows are skipped: TakeIndex 20 with
                        // pageSize 10 returns matches 21 to 30.
                        if (HeaderHelper.pageSize > 0)
                                AllSections = AllSections.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);

                        // Sorting again after the projection means an unpaged result also comes
                        // back in name order.
                        var AllSection = AllSections.Select(s => new Infrastructure.ViewModels.BaseTable.Section()
                        {
                                ID = s.ID,
                                Name = s.Name,
                                SectionDisabled = s.SectionDisabled,
                        }).OrderBy(o => o.Name).ToList();

                        // Task.Run only wraps building the JsonResult; the client receives the
                        // page and the total in one object.
                        var mc = await Task.Run(() =>
                        {
                                return Json(new
                                {
                                        AllSection = AllSection,
                                        TotalCount = TotalCount
                                });
                        });
                        return mc;

                }
                [HttpGet("GetForCombo")]

                public async Task<IActionResult> GetForCombo()
                {
                        // All sections, disabled ones included, sorted by name with no filter or
                        // paging.
                        var AllSections = _unitofWork.Sections.GetAll().OrderBy(o => o.Name);

                        var Item = _mapper.Map<List<Infrastructure.ViewModels.BaseTable.Section>>(AllSections);



                        var w = await Task.Run(() =>
                        {
                                return Json(Item);
                        });

                        return w;

                }

                // GET api/Section/5
                [HttpGet("{ID}")]
                public async Task<IActionResult> Get(int ID)
                {
                        // Looks up the section by primary key and copies ID, Name and
                        // SectionDisabled into the view model.
                        var section = _unitofWork.Sections.Get(ID);
                        var Section = new Infrastructure.ViewModels.BaseTable.Section()
                        {
                                ID = section.ID,
                                Name = section.Name,
                                SectionDisabled = section.SectionDisabled,

                        };


                        var s = await Task.Run(() =>
                        {
                                return Json(Section);
                        });

                        return s;

                }
                #endregion
                #region Post

                // POST api/Section
                [HttpPost]

                public async Task<IActionResult> Post([FromBody]Infrastructure.ViewModels.BaseTable.Section Section)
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
                        // The mapped entity is only staged by Add; nothing is written until
                        // Complete runs.
                        var _Section = _mapper.Map<Section>(Section);
                        _unitofWork.Sections.Add(_Section);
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
                                return Json(_Section.ID);
                        });
                        return as1;


                }
                #endregion
                #region Put

                // PUT api/Section/5
                [HttpPut("{ID}")]
                public async Task<IActionResult> Put(int ID, [FromBody] Infrastructure.ViewModels.BaseTable.Section Section)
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
                        var _Section = _unitofWork.Sections.Get(ID);
                        _mapper.Map(Section, _Section);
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
                                return Json(_Section.ID);
                        });
                        return as1;


                }
                #endregion
                #region Delete

                // DELETE api/Section/5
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

                        // The removal is persisted only by Complete below; a 0 result yields 400
                        // instead of 200.
                        var Section = _unitofWork.Sections.Get(ID);
                        _unitofWork.Sections.Remove(Section);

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
