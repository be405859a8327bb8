/*
 * Exposes create, read, update and delete over issue categories through the unit of work's
 * IssueCategories repository, using a view model of ID, Name and RowOrder. The read endpoints
 * project entities straight into that view model. Post and Put map it with AutoMapper and commit
 * with Complete(true), turning a zero result into a 400. The list endpoint filters, counts and
 * pages, then re-sorts the page for display.
 */
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PMIS.APIService.HelperClass;
using PMIS.Domain.Repository;

namespace PMIS.APIService.Controllers.Problem
{
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class IssueCategoryController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;
        public IssueCategoryController(IMapper mapper, IUnitOfWork unitOfWork , IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        
        [HttpGet]
        public async Task<IActionResult> Get([FromHeader]HeaderHelper HeaderHelper)
        {
            var Entity = _unitofWork.IssueCategories.GetAll(0, 0);

            // The filter applies only when it is non-null, non-empty and not the literal text
            // "null"; it keeps any Name containing that text.
            var qry = HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != ""
                 ? Entity.Where(x => x.Name.Contains(HeaderHelper.filter))
                 : Entity;

            // The total counts the filtered rows before paging, so clients can work out the number
            // of pages.
            int TotalCount = qry.Count();

            // A pageSize of zero or less returns every filtered row unpaged. Otherwise rows are
            // ordered by Name, TakeIndex rows are skipped and pageSize rows are taken: with
            // pageSize 10 and TakeIndex 10, that is the 11th to 20th names.
            if(HeaderHelper.pageSize >0)
            {
                qry = qry.OrderBy(o => o.Name).Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }


            // The page chosen by name order is then reordered by RowOrder and then Name, so rows
            // within a page need not appear in name order.
            var AllIssueCategory = qry.Select(s=> new Infrastructure.ViewModels.Problem.IssueCategory() {  ID= s.ID,Name=s.Name,RowOrder = s.RowOrder  }).OrderBy(o=>o.RowOrder).ThenBy(o=>o.Name).ToList();

            return await Task.Run(() => Json(new { data = AllIssueCategory, total = TotalCount }));
        }

        
        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {
            var Entity = _unitofWork.IssueCategories.GetAll(0, 0);

            // Full list with no filter and no paging, in the same RowOrder-then-Name order, for
            // drop-downs.
            var AllIssueCategory = Entity.Select(s=> new Infrastructure.ViewModels.Problem.IssueCategory() {  ID= s.ID,Name=s.Name,RowOrder =s.RowOrder  }).OrderBy(o => o.RowOrder).ThenBy(o => o.Name).ToList();

            return await Task.Run(() => Json(AllIssueCategory));
        }


        [HttpGet("{ID}")]
        public async Task<IActionResult> Get(int ID)
        {
            var Entity = _unitofWork.IssueCategories.Get(ID);
            var IssueCategory = new Infrastructure.ViewModels.Problem.IssueCategory() { ID = Entity.ID, Name = Entity.Name,RowOrder=Entity.RowOrder };
            return await Task.Run(() => Json(IssueCategory));
        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody]Infrastructure.ViewModels.Problem.IssueCategory IssueCategory)
        {
            if (!ModelState.IsValid)
                return await Task.Run(() => BadRequest());

           
            var _IssueCategory = _mapper.Map<Domain.Entities.Problem.IssueCategory>(IssueCategory);
            _unitofWork.IssueCategories.Add(_IssueCategory);
            
           
            if (_unitofWork.Complete(true) == 0)
                return await Task.Run(() => BadRequest());
           

            // ID is read after Complete, once saving has run.
            return await Task.Run(() => Json(_IssueCategory.ID));
        }

        [HttpPut("{ID}")]
        public async Task<IActionResult> Put(int ID, [FromBody]Infrastructure.ViewModels.Problem.IssueCategory IssueCategory)
        {
            if (!ModelState.IsValid)
                return await Task.Run(() => BadRequest());

            var _IssueCategory = _unitofWork.IssueCategories.Get(ID);
            // Maps the body onto the loaded entity in place, so Complete saves the changes on that
            // tracked entity.
            _mapper.Map(IssueCategory, _IssueCategory);
            
            if (_unitofWork.Complete(true) == 0)
                return await Task.Run(()=>BadRequest());

            return await Task.Run(() => Json(_IssueCategory.ID));
        }

        [HttpDelete("{ID}")]
        public async Task<IActionResult> Delete(int ID)
        {
            // ID 0 is rejected before any lookup.
            if (ID == 0)
                return await Task.Run(()=>BadRequest());

            var IssueCategory = _unitofWork.IssueCategories.Get(ID);
            _unitofWork.IssueCategories.Remove(IssueCategory);
            
            if (_unitofWork.Complete(true) == 0)
                return await Task.Run(() => BadRequest());
            

            return await Task.Run(()=>Ok());
        }
    }
}
