/*
 * Exposes CRUD endpoints for milestone categories: a filtered, paged list, an unchecked list for
 * combo boxes, and single-row read, create, update and delete. Each action except GetForCombo
 * first asks _unitofWork.UserExtend.UserPermission for a numeric permission code and returns 400
 * with its message when the check fails. Reads go through the MilestoneCategories repository.
 * Writes change tracked entities and then call Complete, whose zero result is answered with 400.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PMIS.Infrastructure.ViewModels.BaseTable;
using PMIS.Domain.Entities.BaseTable;
using PMIS.APIService.HelperClass;
using PMIS.APIService.Models;
using Microsoft.AspNetCore.Authorization;
using AutoMapper;
using PMIS.Domain.Repository;
using PMIS.Infrastructure.ViewModels.Athuntication;
using Microsoft.AspNetCore.Cors;

namespace PMIS.APIService.Controllers.BaseTable
{
    /// <summary>
    /// [Authorize] applies to every action, so GetForCombo, which has no permission code check,
    /// still needs an authenticated caller.
    /// </summary>
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class MilestoneCategoryController : Controller
    {
        #region Decleration
        /// <summary>
        /// One unit of work serves each action. It supplies the repositories, the permission check
        /// and Complete.
        /// </summary>
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;
        #endregion
        #region Ctor
        public MilestoneCategoryController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }
        #endregion
        #region GetMilestoneCategory
        [HttpGet]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {
            // Code 7 guards the list. On failure nothing is read, and unlike the write actions
            // this branch does not call Complete.
            PermisionResult PermisionResult = _unitofWork.UserExtend.UserPermission(7);
            if (!PermisionResult.HasPermision)
            {
                return await Task.Run(() => BadRequest(PermisionResult.ErrorMessage));
            }
            var _AllMilestoneCategory = _unitofWork.MilestoneCategories.GetAll();

            // The literal text "null" is excluded together with null and empty, because a header
            // can arrive carrying that word. Any other filter keeps only rows whose Name contains
            // it.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                _AllMilestoneCategory = _AllMilestoneCategory.Where(w => w.Name.Contains(HeaderHelper.filter));
            }
            // TotalCount is taken after filtering but before paging, so the client gets the full
            // match count for its pager, not the page size.
            int TotalCount = _AllMilestoneCategory.Count();
            if (HeaderHelper.pageSize > 0)
            {
                // Sorting by Name before Skip/Take keeps pages stable. With pageSize 10 and
                // TakeIndex 20, 20 rows are skipped and the next 10 in name order are returned. A
                // pageSize of 0 or less returns every filtered row.
                _AllMilestoneCategory = _AllMilestoneCategory.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }
            // Only ID, Name and MilestoneDisabled are copied into the view model. The final
            // OrderBy also sorts the unpaged case by name.
            List<PMIS.Infrastructure.ViewModels.BaseTable.MilestoneCategory> AllMilestoneCategory = _AllMilestoneCategory.Select(s => new PMIS.Infrastructure.ViewModels.BaseTable.MilestoneCategory()
            {
                ID = s.ID,
                Name = s.Name,
                MilestoneDisabled = s.MilestoneDisabled
            }).OrderBy(o => o.Name).ToList();

            // Complete's return value is ignored here, since this action changes nothing.
            _unitofWork.Complete(true);
            // The JSON keys come from the local variable names, so renaming AllMilestoneCategory
            // or TotalCount changes the response shape.
            return await Task.Run(() => Json(new { AllMilestoneCategory, TotalCount }));

        }
        #endregion

        #region Get All MilestoneCategory For Combo
        [HttpGet]
        [Route("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {
            // Every row is returned, unfiltered and unpaged, sorted by name, and AutoMapper turns
            // it into combo items.
            var _AllMilestoneCategory = _unitofWork.MilestoneCategories.GetAll();
            List<Infrastructure.ViewModels.BaseTable.MilestoneCategoryForCombo> AllMilestoneCategory = _mapper.Map<List<PMIS.Infrastructure.ViewModels.BaseTable.MilestoneCategoryForCombo>>(_AllMilestoneCategory.OrderBy(o => o.Name));
            return await Task.Run(() => Json(AllMilestoneCategory));
        }
        #endregion

        #region Get Single MilestoneCategory
        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            // Code 11 guards the single read. The entity is copied into the view model rather than
            // serialized directly.
            PermisionResult PermisionResult = _unitofWork.UserExtend.UserPermission(11);
            if (!PermisionResult.HasPermision)
            {
                return await Task.Run(() => BadRequest(PermisionResult.ErrorMessage));
            }
            var _MilestoneCategory = _unitofWork.MilestoneCategories.Get(ID);
            PMIS.Infrastructure.ViewModels.BaseTable.MilestoneCategory _MilestoneCategory2 = new PMIS.Infrastructure.ViewModels.BaseTable.MilestoneCategory()
            {
                ID = _MilestoneCategory.ID,
                Name = _MilestoneCategory.Name,
                MilestoneDisabled = _MilestoneCategory.MilestoneDisabled
            };

            return await Task.Run(() => Json(_MilestoneCategory2));
        }
        #endregion

        #region Post
        [HttpPost]
        public async Task<IActionResult> Post([FromBody]PMIS.Infrastructure.ViewModels.BaseTable.MilestoneCategory _MilestoneCategory)
        {
            // Code 8 guards creation. Complete is called before the rejection is returned.
            PermisionResult PermisionResult = _unitofWork.UserExtend.UserPermission(8);
            if (!PermisionResult.HasPermision)
            {
                _unitofWork.Complete(true);
                return await Task.Run(() => BadRequest(PermisionResult.ErrorMessage));
            }

            // Validation runs after the permission check, so an unpermitted caller gets the
            // permission message, not a validation error.
            if (!ModelState.IsValid)
            {
                return await Task.Run(() => BadRequest());
            }
            Domain.Entities.BaseTable.MilestoneCategory MilestoneCategory = _mapper.Map<Domain.Entities.BaseTable.MilestoneCategory>(_MilestoneCategory);
            // U+202B, the Unicode right-to-left embedding control, is prepended to the name before
            // saving. Put does not add it, and a Contains filter still matches past it.
            MilestoneCategory.Name = "\u202b" + MilestoneCategory.Name;
            _unitofWork.MilestoneCategories.Add(MilestoneCategory);
            // A zero result from Complete is read as nothing saved and returns an empty 400.
            if (_unitofWork.Complete(true) == 0)
            {
                return await Task.Run(() => BadRequest());
            }


            // The ID is read from the entity after Complete and returned as the response.
            return await Task.Run(() => Json(MilestoneCategory.ID));
        }

        #endregion

        #region Put
        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody]PMIS.Infrastructure.ViewModels.BaseTable.MilestoneCategory _MilestoneCategory)
        {
            // Code 9 guards updates.
            PermisionResult PermisionResult = _unitofWork.UserExtend.UserPermission(9);
            if (!PermisionResult.HasPermision)
            {
                _unitofWork.Complete(true);
                return await Task.Run(() => BadRequest(PermisionResult.ErrorMessage));
            }

            if (!ModelState.IsValid)
            {
                return await Task.Run(() => BadRequest());
            }

            // The route ID picks the row. The body is then mapped onto that loaded entity, so
            // Complete saves the changed fields.
            var MilestoneCategory = _unitofWork.MilestoneCategories.Get(ID);
            _mapper.Map(_MilestoneCategory, MilestoneCategory);

            if (_unitofWork.Complete(true) == 0)
            {
                return await Task.Run(() => BadRequest());
            }
            return await Task.Run(() => Json(MilestoneCategory.ID));
        }
        #endregion
        #region Delete
        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // Code 10 guards deletion.
            PermisionResult PermisionResult = _unitofWork.UserExtend.UserPermission(10);
            if (!PermisionResult.HasPermision)
            {
                _unitofWork.Complete(true);
                return await Task.Run(() => BadRequest(PermisionResult.ErrorMessage));
            }
            // An ID of 0 is rejected before any lookup.
            if (ID == 0)
            {
                return await Task.Run(() => BadRequest());
            }
            var MilestoneCategory = _unitofWork.MilestoneCategories.Get(ID);
            _unitofWork.MilestoneCategories.Remove(MilestoneCategory);
            if (_unitofWork.Complete(true) == 0)
            {
                // A failed delete returns a fixed error text in the 400 body.
                return await Task.Run(() => BadRequest("خطا در حذف اطلاعات"));
            }
            return await Task.Run(() => Ok());
        }
        #endregion
    }
}
