/*
 * Serves the HTTP endpoints for solutions attached to an issue: a paged, filterable grid listing,
 * a single-record read, create, update, delete and a temporary file upload. Create, update and
 * delete share one permission rule. The caller must either have the user type that the issue's
 * project names in IssueUserTypeID, or be the user whose ID is stored under the portal config key
 * IssueSecretaryUserID. Attachments travel in two steps: UploadFile stores the file under a new
 * GUID name in the temp folder and returns a preview path, then Post or Put strips that preview
 * prefix and moves the file into a per-project folder. Writes count as successful only when
 * Complete returns a nonzero count.
 */
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using PMIS.APIService.HelperClass;
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.Problem;
using PMIS.Domain.Repository;
using PMIS.Infrastructure;
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.Athuntication;
using PMIS.Infrastructure.ViewModels.Problem;
using PMIS.Infrastructure.ViewModels.ProjectInfo;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace PMIS.APIService.Controllers.BaseTable
{
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class SolutionController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;
        /// <summary>
        /// Supplies the FoldersPath entries that locate the temp, stored and preview attachment
        /// folders.
        /// </summary>
        private readonly IConfiguration _config;

        public SolutionController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor, IConfiguration config)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
            _config = config;
        }

        #region Select

        /// <summary>
        /// Returns one page of an issue's solutions plus the match count before paging. For
        /// example, 23 matches with pageSize 10 and TakeIndex 20 yield the last 3 items and
        /// totalCount 23.
        /// </summary>
        [HttpPost]
        [Route("GetAllSolutionByIssueGUIDForGrid")]
        public async Task<IActionResult> GetAllSolutionByIssueGUIDForGrid([FromBody] FilterSolution FilterSolution, [FromHeader] HeaderHelper HeaderHelper)
        {

            var AllSolution = _unitofWork.SolutionExtend.GetByIssueGUID(FilterSolution.IssueGUID);

            // A SolutionStatusID of 0 means no status filter is applied.
            if (FilterSolution.SolutionStatusID != 0)
            {
                AllSolution = AllSolution.Where(w => w.SolutionStatusID == FilterSolution.SolutionStatusID);
            }

            // DueShamsiDate is the only sort column acted on; any other value keeps the order
            // returned by GetByIssueGUID.
            if (HeaderHelper.sortColumnName != null && HeaderHelper.sortColumnName != "null" && HeaderHelper.sortColumnName != "" && HeaderHelper.sortColumnName == "DueShamsiDate")
            {
                // Any sortOrder other than exactly "asc" sorts descending.
                if (HeaderHelper.sortOrder == "asc")
                {
                    AllSolution = AllSolution.OrderBy(o => o.DueShamsiDate);
                }
                else
                {
                    AllSolution = AllSolution.OrderByDescending(o => o.DueShamsiDate);
                }
            }

            // Counted after filtering but before Skip/Take, so totalCount covers every matching
            // row, not just the page.
            int TotalCount = AllSolution.Count();
            // A pageSize of 0 or less returns every matching row.
            if (HeaderHelper.pageSize > 0)
            {
                AllSolution = AllSolution.Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }

            var s = await Task.Run(() =>
            {
                return Json(new { list = AllSolution, totalCount = TotalCount });
            });

            return s;
        }
        #endregion

        #region Get
        /// <summary>
        /// Copies the entity into the view model by hand. It flattens ResponsibleCompany.UserTypeID
        /// and Issue.GUID, so the client gets the issue's GUID rather than its internal ID.
        /// </summary>
        [HttpGet("{GUID}")]
        public async Task<IActionResult> Get(Guid GUID)
        {
            var o = _unitofWork.SolutionExtend.GetByGUID(GUID);

            Infrastructure.ViewModels.Problem.Solution Solution = new Infrastructure.ViewModels.Problem.Solution()
            {
                GUID = o.GUID,
                CausingChange = o.CausingChange,
                Description = o.Description,
                DueDate = o.DueDate,
                DueShamsiDate = o.DueShamsiDate,
                UserTypeID = o.ResponsibleCompany.UserTypeID,
                ResponsibleCompanyID = o.ResponsibleCompanyID,
                SolutionStatusID = o.SolutionStatusID,
                isForecast = o.isForecast,
                IssueGUID = o.Issue.GUID,
                Title = o.Title,
                CompletionShamsiDate = o.CompletionShamsiDate,
                FileLetterDate = o.FileLetterDate,
                FileLetterNumber = o.FileLetterNumber,
                FileLetterShamsiDate = o.FileLetterShamsiDate,
                FileLetterTypeID = o.FileLetterTypeID,
                FileName = o.FileName,
                FileTitle = o.FileTitle
            };
            var s = await Task.Run(() => { return Json(Solution); });

            return s;
        }
        #endregion

        #region Post
        /// <summary>
        /// Creates a solution under the issue named by IssueGUID. The new record gets a fresh GUID
        /// and status 1, and the response body is its numeric ID.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> Post([FromBody]Infrastructure.ViewModels.Problem.Solution Solution)
        {
            if (!ModelState.IsValid)
            {
                return await Task.Run(() => { return BadRequest(); });
            }

            var User = _unitofWork.UserExtend.GetByGUID(HttpContext.User.GetUserGUID());

            var Issue = _unitofWork.IssueExtend.GetByGUID(Solution.IssueGUID);
            var ProjectObj = Issue.Project;
            // The secretary user ID is read from portal config on each request; that user may edit
            // whatever their user type.
            var _AssistanceID = MyType.CInt(_unitofWork.PortalConfigs.GetAll(0, 0, null).Where(x => x.KeyParam == "IssueSecretaryUserID").FirstOrDefault().KeyValue);

            // Access is refused only when the caller has the wrong user type and is also not the
            // secretary.
            if (User.UserTypeID !=
                ProjectObj.IssueUserTypeID && User.ID != _AssistanceID)
            {
                return await Task.Run(() => { return BadRequest("شما مجاز به تعریف و یا ویرایش مشکلات و تنگناها نمیباشد و تنها " + ProjectObj.IssueUserType.Name +" مجاز به تعریف و یا ویرایش میباشد."); });
            }

            var _Solution = _mapper.Map<Domain.Entities.Problem.Solution>(Solution);
            _Solution.GUID = Guid.NewGuid();
            _Solution.IssueID = Issue.ID;
            // The Persian-calendar due date is recomputed on the server from DueDate rather than
            // taken from the client.
            _Solution.DueShamsiDate = MyType.CPersian(Solution.DueDate);
            _Solution.SolutionStatusID = 1;

            var IssuePathTemp = _config["FoldersPath:IssuePathTemp"];
            var IssuePath = _config["FoldersPath:IssuePath"];
            var _PreviewIssuePath = _config["FoldersPath:PreviewIssuePath"];


            // The client sends back the preview path returned by UploadFile. Removing the preview
            // prefix and keeping only the file name gives the GUID-based name in the temp folder.
            if (Solution.FileName != null && Solution.FileName.Length > 0)
            {
                Solution.FileName = Path.GetFileName(Solution.FileName.Replace(_PreviewIssuePath, ""));
                // Each project's files live in a subfolder named by the project ID.
                System.IO.Directory.CreateDirectory(IssuePath + ProjectObj.ID.ToString());
                var FromPath = IssuePathTemp + Solution.FileName;
                var ToPath = IssuePath + ProjectObj.ID.ToString() + "/" + Solution.FileName;
                // If the temp file does not exist, nothing is moved but the name is still recorded
                // on the entity.
                if (System.IO.File.Exists(FromPath))
                {
                    System.IO.File.Move(FromPath, ToPath);
                }
                _Solution.FileName = Solution.FileName;
            }

            _unitofWork.Solutions.Add(_Solution);
            // Complete returning 0 means nothing was saved, which is reported as a bad request.
            if (_unitofWork.Complete(true) == 0)
            {
                return await Task.Run(() => { return BadRequest(); });
            }
            else
            {
                var s = await Task.Run(() =>
                {
                    return Json(_Solution.ID);
                });

                return s;
            }
        }
        #endregion

        #region Put
        /// <summary>
        /// Updates an existing solution from the view model while keeping the fields this endpoint
        /// must not change.
        /// </summary>
        [HttpPut("{GUID}")]
        public async Task<IActionResult> Put(Guid GUID, [FromBody] Infrastructure.ViewModels.Problem.Solution Solution)
        {
            if (!ModelState.IsValid)
            {
                return await Task.Run(() => { return BadRequest(); });
            }

            var _Solution = _unitofWork.SolutionExtend.GetByGUID(GUID);

            var User = _unitofWork.UserExtend.GetByGUID(HttpContext.User.GetUserGUID());

            var ProjectObj = _Solution.Issue.Project;
            var _AssistanceID = MyType.CInt(_unitofWork.PortalConfigs.GetAll(0, 0, null).Where(x => x.KeyParam == "IssueSecretaryUserID").FirstOrDefault().KeyValue);

            if (User.UserTypeID !=
                ProjectObj.IssueUserTypeID && User.ID != _AssistanceID)
            {
                return await Task.Run(() => { return BadRequest("شما مجاز به تعریف و یا ویرایش مشکلات و تنگناها نمیباشد و تنها " + ProjectObj.IssueUserType.Name + " مجاز به تعریف و یا ویرایش میباشد."); });
            }

            // These values are captured before mapping because the mapper copies the whole view
            // model onto the entity. They are restored afterwards, so a Put cannot alter status,
            // completion dates, the forecast flag or the user type name.
            var _SolutionStatusID = _Solution.SolutionStatusID;
            var _CompletionDate = _Solution.CompletionDate;
            var _CompletionShamsiDate = _Solution.CompletionShamsiDate;
            var _isForecast = _Solution.isForecast;
            var _UserTypeName = _Solution.UserTypeName;
            // Keeps the previous attachment name so the old file can be located and deleted if it
            // is replaced.
            var _FileName = _Solution.FileName;
            _mapper.Map<Infrastructure.ViewModels.Problem.Solution, Domain.Entities.Problem.Solution>(Solution, _Solution);
            _Solution.SolutionStatusID = _SolutionStatusID;
            _Solution.CompletionDate = _CompletionDate;
            _Solution.CompletionShamsiDate = _CompletionShamsiDate;
            _Solution.isForecast = _isForecast;
            _Solution.UserTypeName = _UserTypeName;
            _Solution.DueShamsiDate = MyType.CPersian(Solution.DueDate);


            var IssuePath = _config["FoldersPath:IssuePath"];
            var IssuePathTemp = _config["FoldersPath:IssuePathTemp"];
            var DownloadIssuePath = _config["FoldersPath:DownloadIssuePath"];
            var _PreviewIssuePath = _config["FoldersPath:PreviewIssuePath"];


            if (Solution.FileName != null && Solution.FileName.Length > 0)
            {
                Solution.FileName = Path.GetFileName(Solution.FileName.Replace(_PreviewIssuePath, ""));
                // The file is replaced only when the name differs; resubmitting the same preview
                // path leaves the stored file untouched.
                if (Solution.FileName != _FileName)
                {
                    System.IO.Directory.CreateDirectory(IssuePath + ProjectObj.ID.ToString());

                    var FromPath = IssuePathTemp + Solution.FileName;
                    var ToPath = IssuePath + ProjectObj.ID.ToString() + "/" +
                        Solution.FileName;

                    // The old file is deleted before the new one is moved in.
                    var fileForDelete = IssuePath + ProjectObj.ID.ToString() + "/" + _FileName;
                    // delete prev file
                    if (System.IO.File.Exists(fileForDelete))
                    {
                        System.IO.File.Delete(fileForDelete);
                    }

                    // move new file
                    if (System.IO.File.Exists(FromPath))
                    {
                        System.IO.File.Move(FromPath, ToPath);
                    }
           
                }
                _Solution.FileName = Solution.FileName;
            }
            else
            {
                // delete prev file
                var fileForDelete = IssuePath + ProjectObj.ID.ToString() + "/" + _FileName;
                // An empty FileName from the client means the attachment was removed. The stored
                // file is deleted and the column cleared.
                if (System.IO.File.Exists(fileForDelete))
                {
                    System.IO.File.Delete(fileForDelete);
                }
                _Solution.FileName = null;
            }

            // A zero count from Complete is reported as a bad request, as in Post.
            if (_unitofWork.Complete(true) == 0)
            {
                return await Task.Run(() => { return BadRequest(); });
            }
            else
            {
                var s = await Task.Run(() => { return Json(_Solution.ID); });

                return s;
            }

        }
        #endregion

        #region Delete

        /// <summary>
        /// Deletes a solution through a GET route. The caller's identity comes from the
        /// authenticated principal, not from the UserGUID route segment.
        /// </summary>
        [HttpGet("Delete/{GUID}/{UserGUID}")]
        public async Task<IActionResult> Delete(Guid GUID, Guid UserGUID)
        {
            var _Solution = _unitofWork.SolutionExtend.GetByGUID(GUID);
            var User = _unitofWork.UserExtend.GetByGUID(HttpContext.User.GetUserGUID());
            
            var ProjectObj = _Solution.Issue.Project;
            var _AssistanceID = MyType.CInt(_unitofWork.PortalConfigs.GetAll(0, 0, null).Where(x => x.KeyParam == "IssueSecretaryUserID").FirstOrDefault().KeyValue);

            if (User.UserTypeID !=
                ProjectObj.IssueUserTypeID && User.ID != _AssistanceID)
            {
                return await Task.Run(() => { return BadRequest("شما مجاز به تعریف و یا ویرایش مشکلات و تنگناها نمیباشد و تنها " + ProjectObj.IssueUserType.Name + " مجاز به تعریف و یا ویرایش میباشد."); });
            }

            // A solution with any SolutionHistory rows is refused, so its history entries have to
            // be deleted before the solution.
            if (_Solution.SolutionHistories.Count() > 0)
            {
                return await Task.Run(() => { return BadRequest("این مسئله شامل سابقه فعالیت میباشد و قابل حذف نیست"); });
            }

            _unitofWork.Solutions.Remove(_Solution);
            if (_unitofWork.Complete(true) == 0)
            {
                return await Task.Run(() => { return BadRequest(); });
            }
            else
            {

                var s = await Task.Run(() => { return Ok(); });
                return s;
            }

        }
        #endregion

        #region File
        /// <summary>
        /// Saves each uploaded file into the IssuePathTemp folder under a new GUID name with the
        /// original extension in lower case. It returns the preview path of the last file in the
        /// form, which Post and Put later turn back into the temp file name.
        /// </summary>
        [HttpPost]
        [Route("UploadFile")]
        [DisableRequestSizeLimit]
        public async Task<IActionResult> UploadFile()
        {
            string FileExtention = "";
            string filePath = _config["FoldersPath:IssuePathTemp"];
            string _PreviewIssuePath = _config["FoldersPath:PreviewIssuePath"];
            Guid IssueGuid = Guid.Empty;
            var filename = IssueGuid.ToString();

            foreach (var file in Request.Form.Files)
            {
                FileExtention = Path.GetExtension(file.FileName).ToLower();
                filename = Guid.NewGuid().ToString();

                // A zero-length file still receives a name, and that name is returned if it is the
                // last file, but nothing is written to disk.
                if (file.Length > 0)
                {
                    // FileMode.Create overwrites any existing file with the same name.
                    using (var stream = new FileStream(Path.Combine(filePath, filename + FileExtention), FileMode.Create))
                    {
                        file.CopyTo(stream);
                    }
                }
            }

            var s = await Task.Run(() => { return Json((_PreviewIssuePath + filename.ToString() + FileExtention)); });

            return s;
        }

        [HttpGet]
        [Route("RemoveFile/{IssueGUID}")]

        public async Task<IActionResult> RemoveFile(Guid IssueGUID, Guid UserGUID)
        {

            var s = await Task.Run(() => { return Ok(); });
            return s;

        }
        #endregion

    }
}
