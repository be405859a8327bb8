/*
 * Serves create, read, update and delete endpoints for product-component records, converting
 * between the ProductComponent view model and its domain entity with AutoMapper and saving through
 * the shared unit of work. The list action takes an optional name filter and paging values from
 * headers and returns a page of rows with the count of all matches. The combo action returns all
 * records sorted by name. Post, Put and Delete stage their change and then call Complete, and a
 * zero result from it becomes a 400 response.
 */
using System.Linq;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PMIS.Infrastructure.ViewModels.BaseTable;
using PMIS.Domain.Repository;
using AutoMapper;
using PMIS.Domain.Entities;
using System.Threading.Tasks;
using PMIS.APIService.HelperClass;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using HeaderHelper = PMIS.APIService.HelperClass.HeaderHelper;

namespace PMIS.APIService.Controllers.BaseTable
{
    /// <summary>
    /// All actions require authentication and use the PMISPolicy CORS policy; routes sit under
    /// api/ProductComponent.
    /// </summary>
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class ProductComponentController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;

        public ProductComponentController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }


        [HttpGet]
        public async Task<IActionResult> Get([FromHeader] HeaderHelper HeaderHelper)
        {
            var listOfStudents = _unitofWork.ProductComponents.GetAll();

            // A null, empty or literal "null" filter header leaves the list unfiltered.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                listOfStudents = listOfStudents.Where(w => w.Name.Contains(HeaderHelper.filter));
            }

            // Counting here, before Skip and Take, reports all matching rows rather than the size
            // of the returned page.
            var TotalCount = listOfStudents.Count();

            // Paging applies only for a positive pageSize, and sorting by name before Skip keeps
            // pages consistent: TakeIndex 0 with pageSize 5 gives the first five names, and
            // TakeIndex 5 gives the next five.
            if (HeaderHelper.pageSize > 0)
            {
                listOfStudents = listOfStudents.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }

            // The unqualified ProductComponent resolves to the view model, so the response carries
            // only ID, Name and ProductComponentDisabled.
            var AllProductComponent = listOfStudents.OrderBy(o => o.Name).Select(s => new ProductComponent()
            {
                ID = s.ID,
                Name = s.Name,
                ProductComponentDisabled = s.ProductComponentDisabled,
            })
            .OrderBy(o => o.Name).ToList();


            var ff = await Task.Run(() => Json(new
            {
                data = AllProductComponent,
                totalCount = TotalCount
            }));
            return ff;


        }

        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {
            var listOfData = _unitofWork.ProductComponents.GetAll();

            // All records are mapped here, with no filter or paging, for use in selection lists.
            var AllProductComponent = _mapper.Map<List<ProductComponent>>(listOfData.OrderBy(o => o.Name));

            var er = await Task.Run(() => Json(AllProductComponent));
            return er;

        }

        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            // The record is copied field by field into the view model, not through the mapper.
            var ProductComponentsFromRepo = _unitofWork.ProductComponents.Get(ID);
            var ProductComponent = new ProductComponent()
            {
                ID = ProductComponentsFromRepo.ID,
                Name = ProductComponentsFromRepo.Name,
                ProductComponentDisabled = ProductComponentsFromRepo.ProductComponentDisabled,
            };

            var fff = await Task.Run(() => Json(ProductComponent));
            return fff;
        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody] ProductComponent ProductComponent)
        {

            if (!ModelState.IsValid)
            {
                var gg = await Task.Run(() => BadRequest());
                return gg;
            }
            // The body becomes a new domain entity, and its ID is sent back only after Complete
            // reports saved changes.
            var _ProductComponent = _mapper.Map<PMIS.Domain.Entities.BaseTable.ProductComponent>(ProductComponent);

            _unitofWork.ProductComponents.Add(_ProductComponent);

            // A zero from Complete is treated as a failed save and answered with an empty 400.
            if (_unitofWork.Complete() == 0)
            {
                var hgg = await Task.Run(() => BadRequest());
                return hgg;
            }

            var h = await Task.Run(() => Json(_ProductComponent.ID));
            return h;

        }

        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody] ProductComponent ProductComponent)
        {
            if (!ModelState.IsValid)
            {
                var sds = await Task.Run(() => BadRequest());
                return sds;

            }

            var _ProductComponent =
                _unitofWork.ProductComponents.Get(ID);
            // Mapping onto the entity just loaded by ID changes it in place, so the save updates
            // that record.
            _mapper.Map(ProductComponent, _ProductComponent);

            if (_unitofWork.Complete() == 0)
            {
                var asas = await Task.Run(() => BadRequest());
                return asas;
            }

            var as1 = await Task.Run(() => Json(_ProductComponent.ID));
            return as1;

        }

        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // An ID of 0 is answered with 400 before the repository is touched.
            if (ID == 0)
            {
                var wwww = await Task.Run(() => BadRequest());
                return wwww;
            }

            var ProductComponentsFromRepo = _unitofWork.ProductComponents.Get(ID);
            _unitofWork.ProductComponents.Remove(ProductComponentsFromRepo);

            // The Remove call above is only committed here, so a zero result leaves the record in
            // place and returns 400.
            if (_unitofWork.Complete() == 0)
            {
                var kk = await Task.Run(() => BadRequest());
                return kk;
            }

            var fgg2 = await Task.Run(() => Ok());
            return fgg2;
        }

    }
}
