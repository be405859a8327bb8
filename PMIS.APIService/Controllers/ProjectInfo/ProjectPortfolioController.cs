/*
 * Serves authenticated lists of project portfolios and of their projects from the unit of work,
 * each returned as JSON. The per-user list takes the user's GUID from the signed-in principal,
 * while the combo and per-portfolio project lists apply no user filter.
 */
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PMIS.Domain.Repository;
using System;
using System.Linq;
using System.Threading.Tasks;
using PMIS.APIService.HelperClass;

namespace PMIS.APIService.Controllers.ProjectInfo
{
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class ProjectPortfolioController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;
        public ProjectPortfolioController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }
        /// <summary>
        /// The UserGUID route value is not read; GetUserGUID on HttpContext.User supplies the user.
        /// </summary>
        [HttpGet("GetAllByUserGUID/{UserGUID}")]
        public async Task<IActionResult> GetAll(Guid UserGUID)
        {
            var _AllUserProjectPortfolio = _unitofWork.ProjectPortfolioExtend.GetUserProjectPortfolio(HttpContext.User.GetUserGUID());
            var output = await Task.Run(() =>
            {
                return Json(_AllUserProjectPortfolio);
            });
            return output;
        }
        [HttpGet("GetAllForCombo")]
        public async Task<IActionResult> GetAllForCombo()
        {
            // For the combo, each portfolio is reduced to ID, Name, PBITitle and PBIURL.
            var _AllUserProjectPortfolio = _unitofWork.ProjectPortfolios.GetAll().Select(s => new Infrastructure.ViewModels.ProjectInfo.ProjectPortfolio() { ID = s.ID, Name = s.Name, PBITitle = s.PBITitle, PBIURL = s.PBIURL });
            var output = await Task.Run(() =>
            {
                return Json(_AllUserProjectPortfolio);
            });
            return output;
        }
        [HttpGet("GetAllProjects/{ProjectPortfolioID}")]
        public async Task<IActionResult> GetForCombo(int ProjectPortfolioID)
        {
            // The output of GetAllProjects for the given portfolio ID is returned unchanged, with
            // no range check on the ID.
            var _AllProject = _unitofWork.ProjectPortfolioExtend.GetAllProjects(ProjectPortfolioID);
            var output = await Task.Run(() =>
            {
                return Json(_AllProject);
            });
            return output;
        }
    }
}
