/*
 * Returns the weekly plan progress rows for a work package baseline and saves edits to them. The
 * GET action passes the project GUID, baseline ID and replan GUID to the repository and returns
 * the rows under data. The POST action hands the whole list to SaveData, which returns a status; a
 * status of 1 means the plan is closed and stops the request before anything is committed.
 * Otherwise Complete(true) commits, and a result of zero becomes a 400.
 */
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PMIS.APIService.HelperClass.xls;
using PMIS.Domain.Repository;
using PMIS.Infrastructure;
using PMIS.Infrastructure.ViewModels.ProjectInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PMIS.APIService.Controllers.WorkPackageWeeklyPlanProgressInfo
{
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class WorkPackageWeeklyPlanProgressController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;
        private PMIS.APIService.HelperClass.xls.SheetData _SheetData;
        public WorkPackageWeeklyPlanProgressController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
        }

        [HttpGet, Route("GetAllWorkPackageWeeklyPlanProgressByWorkPackageBaselineID/{ProjectGUID}/{WorkPackageBaselineID}/{ProjectReplaneGUID}")]
        public async Task<IActionResult> GetAllWorkPackageWeeklyPlanProgressByWorkPackageBaselineID(Guid ProjectGUID, int WorkPackageBaselineID, Guid ProjectReplaneGUID)
        {
            var GetAllWorkPackageWeeklyPlanProgress = _unitofWork.WorkPackageWeeklyPlanProgressExtend.GetAllWorkPackageWeeklyPlanProgressByWorkPackageBaselineID(ProjectGUID, WorkPackageBaselineID, ProjectReplaneGUID);

            // The rows are materialized here, so the query runs before the response is built.
            List<WorkPackageWeeklyPlanProgress> AllWorkPackageWeeklyPlanProgress = GetAllWorkPackageWeeklyPlanProgress.ToList();

            var result = await Task.Run(() =>
            {
                return Json(
                      new
                      {
                          data = AllWorkPackageWeeklyPlanProgress
                      });
            });
            return result;
        }


        [HttpPost()]
        public async Task<IActionResult> Post([FromBody]List<WorkPackageWeeklyPlanProgress> WorkPackageWeeklyPlanProgresss)
        {
            int ToReturn = _unitofWork.WorkPackageWeeklyPlanProgressExtend.SaveData(WorkPackageWeeklyPlanProgresss);

            // Returns before Complete is called, so nothing from this request is committed.
            if (ToReturn == 1)
            {
                var errorResult = await Task.Run(() =>
                {
                    return BadRequest("این برنامه بسته شده است و قابل تغییر نمیباشد");
                });
                return errorResult;
            }
            // A zero result from Complete, meaning no rows were written, is answered with a 400
            // that has no message.
            if (_unitofWork.Complete(true) == 0)
            {
                var errorResult = await Task.Run(() =>
                {
                    return BadRequest();
                });

                return errorResult;
            }

            var result = await Task.Run(() =>
            {
                // On success, the status from SaveData is returned as the JSON body.
                return Json(ToReturn);
            });
            return result;
        }
    }
}
