/*
 * Exposes CRUD endpoints for milestone subcategories, each belonging to a MilestoneCategoryID.
 * These are a filtered, paged list, a per-category combo list, and single-row read, create, update
 * and delete. Every action except GetForCombo checks a numeric permission code through
 * UserExtend.UserPermission. On failure it calls Complete and then returns 400 with the check's
 * message. The paged list reads from MilestoneSubCategoryExtend, while the other actions use the
 * MilestoneSubCategories repository. Writes succeed only when Complete returns nonzero.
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
    /// [Authorize] still applies to GetForCombo, even though that action checks no permission code.
    /// </summary>
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class MilestoneSubCategoryController : Controller
    {
        #region Decleration
        /// <summary>
        /// The unit of work supplies both subcategory repositories, the permission check and
        /// Complete.
        /// </summary>
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;
        #endregion
        #region Ctor
        public MilestoneSubCategoryController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }
        #endregion
        #region GetMilestoneSubCategory
        [HttpGet]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {

            // Code 17 guards the list.
            PermisionResult PermisionResult = _unitofWork.UserExtend.UserPermission(17);
            if (!PermisionResult.HasPermision)
            {
                _unitofWork.Complete(true);
                return await Task.Run(() => BadRequest(PermisionResult.ErrorMessage));
            }

            // This list comes from MilestoneSubCategoryExtend.GetAll, not the plain repository,
            // and is serialized without projection. The row shape is whatever that source yields.
            var _AllMilestoneSubCategory = _unitofWork.MilestoneSubCategoryExtend.GetAll();
            // The word "null", null and empty all mean no filter. Otherwise Name must contain the
            // header text.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                _AllMilestoneSubCategory = _AllMilestoneSubCategory.Where(w => w.Name.Contains(HeaderHelper.filter));
            }
            // The count covers every filtered row before paging, so it can exceed the number of
            // rows returned.
            int TotalCount = _AllMilestoneSubCategory.Count();
            if (HeaderHelper.pageSize > 0)
            {
                // With pageSize 5 and TakeIndex 10, rows 11 to 15 by name are returned. With
                // pageSize 0 or less nothing is sorted, and the rows come back in source order.
                _AllMilestoneSubCategory = _AllMilestoneSubCategory.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }


            // The anonymous object takes its key from the variable name _AllMilestoneSubCategory,
            // which differs from the category controller's AllMilestoneCategory key. Clients
            // depend on this name.
            return await Task.Run(() => Json(new { _AllMilestoneSubCategory, TotalCount }));

        }

        #endregion

        #region Get All MilestoneSubCategory For Combo
        [HttpGet]
        [Route("GetForCombo/{MilestoneCategoryID}")]
        public async Task<IActionResult> GetForCombo(int MilestoneCategoryID)
        {
            // Only subcategories of the given category are returned. An unknown category ID yields
            // an empty list.
            var _AllMilestoneSubCategory = _unitofWork.MilestoneSubCategories.GetAll().Where(w => w.MilestoneCategoryID == MilestoneCategoryID);

            // Rows are sorted by name and mapped by AutoMapper into combo items.
            List<Infrastructure.ViewModels.BaseTable.MilestoneSubCategoryForCombo> AllMilestoneSubCategory = _mapper.Map<List<PMIS.Infrastructure.ViewModels.BaseTable.MilestoneSubCategoryForCombo>>(_AllMilestoneSubCategory.OrderBy(o => o.Name));
            return await Task.Run(() => Json(AllMilestoneSubCategory));
        }
        #endregion

        #region Get Single MilestoneSubCategory
        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            // Code 15 guards the single read.
            PermisionResult PermisionResult = _unitofWork.UserExtend.UserPermission(15);
            if (!PermisionResult.HasPermision)
            {
                _unitofWork.Complete(true);
                return await Task.Run(() => BadRequest(PermisionResult.ErrorMessage));
            }

            var _MilestoneSubCategory = _unitofWork.MilestoneSubCategories.Get(ID);
            // The view model carries MilestoneCategoryID, so the client can see which parent the
            // subcategory belongs to.
            PMIS.Infrastructure.ViewModels.BaseTable.MilestoneSubCategory _MilestoneSubCategory2 = new PMIS.Infrastructure.ViewModels.BaseTable.MilestoneSubCategory()
            {
                ID = _MilestoneSubCategory.ID,
                Name = _MilestoneSubCategory.Name,
                MilestoneCategoryID = _MilestoneSubCategory.MilestoneCategoryID,
                MilestoneSubCategoryDisabled = _MilestoneSubCategory.MilestoneSubCategoryDisabled
            };

            return await Task.Run(() => Json(_MilestoneSubCategory2));
        }
        #endregion

        #region Post
        [HttpPost]
        public async Task<IActionResult> Post([FromBody]PMIS.Infrastructure.ViewModels.BaseTable.MilestoneSubCategory _MilestoneSubCategory)
        {
            // Code 13 guards creation. The permission check comes before model validation.
            PermisionResult PermisionResult = _unitofWork.UserExtend.UserPermission(13);
            if (!PermisionResult.HasPermision)
            {
                _unitofWork.Complete(true);
                return await Task.Run(() => BadRequest(PermisionResult.ErrorMessage));
            }

            if (!ModelState.IsValid)
            {
                return await Task.Run(() => BadRequest());
            }
            Domain.Entities.BaseTable.MilestoneSubCategory MilestoneSubCategory = _mapper.Map<Domain.Entities.BaseTable.MilestoneSubCategory>(_MilestoneSubCategory);
            // As with categories, U+202B (right-to-left embedding) is prepended on create only,
            // not on update.
            MilestoneSubCategory.Name = "\u202b" + MilestoneSubCategory.Name;
            _unitofWork.MilestoneSubCategories.Add(MilestoneSubCategory);
            // A zero result from Complete returns an empty 400, and no ID is sent.
            if (_unitofWork.Complete(true) == 0)
            {
                return await Task.Run(() => BadRequest());
            }


            return await Task.Run(() => Json(MilestoneSubCategory.ID));
        }

        #endregion

        #region Put
        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody]PMIS.Infrastructure.ViewModels.BaseTable.MilestoneSubCategory _MilestoneSubCategory)
        {
            // Code 14 guards updates.
            PermisionResult PermisionResult = _unitofWork.UserExtend.UserPermission(14);
            if (!PermisionResult.HasPermision)
            {
                _unitofWork.Complete(true);
                return await Task.Run(() => BadRequest(PermisionResult.ErrorMessage));
            }

            if (!ModelState.IsValid)
            {
                return await Task.Run(() => BadRequest());
            }

            // The row is loaded by the route ID, and the body is mapped onto it, so the route, not
            // the body, chooses which record changes.
            var MilestoneSubCategory = _unitofWork.MilestoneSubCategories.Get(ID);
            _mapper.Map(_MilestoneSubCategory, MilestoneSubCategory);
            if (_unitofWork.Complete(true) == 0)
            {
                return await Task.Run(() => BadRequest());
            }
            return await Task.Run(() => Json(MilestoneSubCategory.ID));
        }
        #endregion
        #region Delete
        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // Code 16 guards deletion.
            PermisionResult PermisionResult = _unitofWork.UserExtend.UserPermission(16);
            if (!PermisionResult.HasPermision)
            {
                _unitofWork.Complete(true);
                return await Task.Run(() => BadRequest(PermisionResult.ErrorMessage));
            }
            // ID 0 is refused before the repository is queried.
            if (ID == 0)
            {
                return await Task.Run(() => BadRequest());
            }
            var Mls = _unitofWork.MilestoneSubCategories.Get(ID);
            _unitofWork.MilestoneSubCategories.Remove(Mls);
            if (_unitofWork.Complete(true) == 0)
            {
                // A zero result from Complete returns the fixed error text. Success returns an
                // empty 200.
                return await Task.Run(() => BadRequest("خطا در حذف اطلاعات"));
            }
            return await Task.Run(() => Ok());
        }
        #endregion
    }
}
