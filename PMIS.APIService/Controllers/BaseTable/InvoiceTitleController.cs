/*
 * Serves invoice titles from the unit of work's InvoiceTitles repository as a list for combo
 * boxes, behind authorization and the PMISPolicy CORS policy. Its single read endpoint returns
 * every row, with no paging or filter.
 */
using AutoMapper;
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Cors;
using PMIS.Infrastructure.ViewModels.Accounting;
using Microsoft.AspNetCore.Authorization;
using PMIS.Domain.Repository;
using PMIS.Domain.Entities.Accounting;
using Microsoft.AspNetCore.Http;
using PMIS.APIService.HelperClass;


namespace PMIS.APIService.Controllers.BaseTable
{
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class InvoiceTitleController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;
        private readonly IHttpContextAccessor _httpContextAccessor;

        public InvoiceTitleController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
            _httpContextAccessor = httpContextAccessor;
        }

        [HttpGet("GetForCombo")]
        public async Task<IActionResult> GetForCombo()
        {
            var dbQuery = this._unitofWork.InvoiceTitles.GetAll();

            // Rows are ordered by RowOrder rather than by name, so the list follows the stored
            // display order. They are projected to ID and Name only.
            var AllInvoiceTitle = dbQuery.OrderBy(o => o.RowOrder).Select(s => new PMIS.Infrastructure.ViewModels.Accounting.InvoiceTitle
            {
                ID = s.ID,
                Name = s.Name,
            }).ToList();

            var result = await Task.Run(() => Json(AllInvoiceTitle));
            return result;
        }

    }
}
