/*
 * Serves the REST endpoints for a project's issue records: a filtered and paged grid list, reading
 * one issue, creating and updating issues, switching an issue's status, deleting it, and uploading
 * attachments. Every write action applies the same permission rule. The caller, taken from
 * HttpContext.User, must either have the project's IssueUserTypeID or be the user whose ID is
 * stored in PortalConfigs under IssueSecretaryUserID. Attachments move in two steps. UploadFile
 * stores a file in the temp folder and returns a preview path. Post and Put turn that path back
 * into a file name, move the file into a per-project folder and persist only the name, and Get
 * rebuilds a download path from that name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using System.IO;
using Microsoft.Extensions.Configuration;
using PMIS.APIService.HelperClass;
using Microsoft.AspNetCore.Http.Features;
using PMIS.Domain.Entities.Problem;
using PMIS.Domain.Entities.BaseTable;
using PMIS.Infrastructure;
using PMIS.Infrastructure.ViewModels.Problem;
using PMIS.Domain.Repository;

namespace PMIS.APIService.Controllers.BaseTable
{

    /// <summary>
    /// Every action requires an authenticated caller, because the permission checks and per-user
    /// queries read the user GUID from HttpContext.User.
    /// </summary>
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class IssueController : Controller
    {
        /// <summary>
        /// The unit of work reaches every repository used here, and its Complete(true) commits the
        /// pending changes; a return of 0 is treated as a failed save.
        /// </summary>
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;
        /// <summary>
        /// Read on each request for the FoldersPath:* keys (IssuePathTemp, IssuePath,
        /// PreviewIssuePath, DownloadIssuePath) that control where attachments are stored and how
        /// they are addressed.
        /// </summary>
        private readonly IConfiguration _config;
        public IssueController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor, IConfiguration config)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
            _config = config;
        }

        /// <summary>
        /// Starts from the repository's issues for the project and user, narrows them by each
        /// active filter, optionally sorts, counts, then pages. For example, with 45 matches,
        /// pageSize 10 and TakeIndex 20, items 21 to 30 are returned with TotalCount 45.
        /// </summary>
        [HttpPost("GetAllIssueByProjectGUIDForGrid")]
        public async Task<IActionResult> GetAllIssueByProjectGUIDForGrid([FromBody]FilterIssue FilterIssue, [FromHeader]HeaderHelper HeaderHelper)
        {
            var AllIssue = _unitofWork.IssueExtend.GetByProjectGUID(FilterIssue.ProjectGUID, HttpContext.User.GetUserGUID(),FilterIssue.isMyTask);

            // The header may carry the literal text "null", so it is treated the same as a missing
            // or empty filter.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
            {
                AllIssue = AllIssue.Where(w => w.Title.Contains(HeaderHelper.filter));
            }

            if (FilterIssue.ShowOpenIssue)
            {
                // Status 1 is the same value OpenIssue writes, so this keeps issues that are open.
                AllIssue = AllIssue.Where(w => w.IssueStatusID==1);
            }
            if (FilterIssue.isEscalated)
            {
                AllIssue = AllIssue.Where(w => w.isEscalated == true);
            }
            // isMyTask is also passed to GetByProjectGUID above; here it further keeps only issues
            // with at least one solution counted for the user.
            if (FilterIssue.isMyTask)
            {
                AllIssue = AllIssue.Where(w => w.mySolutionCount > 0);
            }
            // A priority of 0 means no priority filter.
            if (FilterIssue.IssuePriorityID != 0)
            {
                AllIssue = AllIssue.Where(w => w.IssuePriorityID == FilterIssue.IssuePriorityID);
            }
            // Only RaiseShamsiDate and Title are recognised as sort columns; any other name keeps
            // the repository's order. Any sortOrder other than "asc" sorts descending.
            if (HeaderHelper.sortColumnName != null && HeaderHelper.sortColumnName != "null"  && HeaderHelper.sortColumnName != "")
            {
                if (HeaderHelper.sortColumnName == "RaiseShamsiDate")
                {
                    if (HeaderHelper.sortOrder == "asc")
                    {
                        AllIssue = AllIssue.OrderBy(o => o.RaiseShamsiDate);
                    }
                    else
                    {
                        AllIssue = AllIssue.OrderByDescending(o=>o.RaiseShamsiDate);
                    }
                }
                if (HeaderHelper.sortColumnName == "Title")
                {
                    if (HeaderHelper.sortOrder == "asc")
                    {
                        AllIssue = AllIssue.OrderBy(o => o.Title);
                    }
                    else
                    {
                        AllIssue = AllIssue.OrderByDescending(o => o.Title);
                    }
                }
            }
            // Counted after filtering but before Skip/Take, so the grid gets the full number of
            // matches for its pager.
            var TotalCount = AllIssue.Count();
            // A pageSize of 0 or less returns every filtered row, with no paging.
            if (HeaderHelper.pageSize > 0)
            {
                AllIssue = AllIssue.Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);
            }
            
            // Task.Run only wraps the building of the JsonResult; the repository calls above have
            // already run synchronously.
            var s = await Task.Run(() =>
            {
                return Json(new
                {
                    data = AllIssue, TotalCount= TotalCount
                }
                );
            });
            return s;
        }

        /// <summary>
        /// Copies the stored issue into the view model field by field. The issue must exist with
        /// RaisedByCompany and a WorkPackage that has a non-null GUID, since both are dereferenced
        /// directly.
        /// </summary>
        [HttpGet("{GUID}")]
        public async Task<IActionResult> Get(Guid GUID)
        {
            var downloadIssuePath = _config["FoldersPath:DownloadIssuePath"];
            // Once GetByGUID has returned, its result is dereferenced with no null check, so an
            // unknown GUID fails here rather than returning 404.
            var I = _unitofWork.IssueExtend.GetByGUID(GUID);
            // FileName becomes a download path built as DownloadIssuePath + ProjectID + "/" +
            // name. For project 7 and "a.pdf" that is "<DownloadIssuePath>7/a.pdf", and a null
            // name gives "".
            var Issue = new PMIS.Infrastructure.ViewModels.Problem.Issue
            {
                Cause = I.Cause,
                CreateDate = I.CreateDate,
                CreateShamsiDate = I.CreateShamsiDate,
                Description = I.Description,
                GUID = I.GUID,
                isEscalated = I.isEscalated,
                IssueCategoryID = I.IssueCategoryID,
                IssuePriorityID = I.IssuePriorityID,
                IssueStatusID = I.IssueStatusID,
                IssueTypeID = I.IssueTypeID,
                RaiseDate = I.RaiseDate,
                RaisedByCompanyID = I.RaisedByCompanyID,
                Title = I.Title,
                UserTypeID = I.RaisedByCompany.UserTypeID,
                WorkPackageGUID = I.WorkPackage.GUID.Value,
                FileName = I.FileName != null ? downloadIssuePath + I.ProjectID.ToString() + "/" + I.FileName : "",
                FileLetterDate = I.FileLetterDate,
                FileTitle = I.FileTitle,
                FileLetterNumber = I.FileLetterNumber,
                FileLetterTypeID = I.FileLetterTypeID,
            };

            var s = await Task.Run(() =>
            {
                return Json(Issue);
            });
            return s;
        }
        [HttpGet("GetOpenIssueCount/{UserGUID}")]
        public async Task<IActionResult> GetOpenIssueCount(Guid UserGUID)
        {
            // The count is taken for the authenticated user from HttpContext, whichever UserGUID
            // the route carries.
            var _Issue = _unitofWork.IssueExtend.GetOpenIssuCount(HttpContext.User.GetUserGUID());
           
            var s = await Task.Run(() =>
            {
                return Json(_Issue);
            });
            return s;
        }
        /// <summary>
        /// Returns a numeric code for the caller's role on the project. The checks run in order and
        /// the first match wins: 11 when the user type equals the project's IssueUserTypeID, 12
        /// when the user is the configured secretary, 13 when UserTypeID is 1 or 2, otherwise 0.
        /// </summary>
        [HttpGet("CheckUserTypeAccess/{ProjectGUID}/{UserGUID}")]
        public async Task<IActionResult> CheckUserTypeAccess(Guid ProjectGUID, Guid UserGUID)
        {
            var Project = _unitofWork.ProjectExtend.GetByGUID(ProjectGUID);
            var user = _unitofWork.UserExtend.GetByGUID(HttpContext.User.GetUserGUID());
            // A PortalConfigs row with KeyParam IssueSecretaryUserID must exist, because KeyValue
            // is read straight from FirstOrDefault's result; this lookup runs before the project
            // and user null check below.
            var issueSecretaryUserID = _unitofWork.PortalConfigs.GetAll().Where(x =>x.KeyParam== "IssueSecretaryUserID").FirstOrDefault().KeyValue;

            if (Project==null || user == null)
            {
                var invalidProject = await Task.Run(() =>
                {
                    return BadRequest("خطا در واکشی اطلاعات پروژه یا کاربر");
                });
                return invalidProject;
            }

            if (Project.IssueUserTypeID == user.UserTypeID)
            {
                var isProjectManager = await Task.Run(() =>
                {
                    return Json(11);
                });
                return isProjectManager;
            }
            else if (user.ID == MyType.CInt(issueSecretaryUserID))
            {
                var isIssueSecretory = await Task.Run(() =>
                {
                    return Json(12);
                });
                return isIssueSecretory;
            }
            else if (user.UserTypeID == 1 || user.UserTypeID == 2)
            {
                var isMcAndBoss = await Task.Run(() =>
                {
                    return Json(13);
                });
                return isMcAndBoss;
            }
            else
            {
                var isNotAccess = await Task.Run(() =>
                {
                    return Json(0);
                });
                return isNotAccess;
            }
          
        }
        /// <summary>
        /// Validates the model, checks permission, maps the view model to a new domain entity, sets
        /// the server-owned fields, moves any attachment out of the temp folder, then saves and
        /// returns the new issue's database ID.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> Post([FromBody] PMIS.Infrastructure.ViewModels.Problem.Issue Issue)
        {
            if (!ModelState.IsValid)
            {
                var InvalidState = await Task.Run(() =>
                {
                    return BadRequest();
                });
                return InvalidState;
            }
            var User = _unitofWork.UserExtend.GetByGUID(HttpContext.User.GetUserGUID());
            var Project = _unitofWork.ProjectExtend.GetByGUID(Issue.ProjectGUID);
            // The secretary's user ID is stored as text in PortalConfigs, and MyType.CInt turns it
            // into a number that can be compared with User.ID.
            var issueSecretaryUserID = MyType.CInt(_unitofWork.PortalConfigs.GetAll().Where(x => x.KeyParam == "IssueSecretaryUserID").FirstOrDefault().KeyValue);

            // Access is refused only when the user has neither the project's issue user type nor
            // the secretary's ID; either one is enough.
            if (User.UserTypeID != Project.IssueUserTypeID && User.ID != issueSecretaryUserID)
            {
                var NotAccess = await Task.Run(() =>
                {
                    return BadRequest("شما مجاز به تعریف و یا ویرایش مشکلات و تنگناها نمیباشد و تنها "+Project.IssueUserType.Name+ " مجاز به تعریف و یا ویرایش میباشد.");
                });
                return NotAccess;
            }
            var WorkPackage = _unitofWork.WorkPackageExtend.GetByGUID(Issue.WorkPackageGUID);
            var _Issue = _mapper.Map<Domain.Entities.Problem.Issue>(Issue);
            // These assignments come after mapping, so client-sent values for GUID, WorkPackageID,
            // dates, UserID and ProjectID are replaced by server-side ones.
            _Issue.GUID = Guid.NewGuid();
            _Issue.WorkPackageID = WorkPackage.ID;
            // Each Shamsi field is derived from its Gregorian counterpart through MyType.CPersian,
            // so the two stay consistent.
            _Issue.RaiseShamsiDate = MyType.CPersian(Issue.RaiseDate);
            _Issue.CreateDate = DateTime.Now;
            _Issue.CreateShamsiDate = MyType.CPersian(DateTime.Now);
            _Issue.UserID = User.ID;
            _Issue.ProjectID = Project.ID;
            _Issue.FileLetterShamsiDate = MyType.CPersian(Issue.FileLetterDate);
            var sourcePath = _config["FoldersPath:IssuePathTemp"];
            var destinationPath = _config["FoldersPath:IssuePath"];
            var _PreviewIssuePath = _config["FoldersPath:PreviewIssuePath"];

            if ((Issue.FileName != null) && (Issue.FileName.Length > 0))
            {
                // The incoming FileName is the preview path UploadFile returned. Removing the
                // PreviewIssuePath prefix and taking Path.GetFileName leaves the generated name,
                // for example "<PreviewIssuePath>abc.pdf" becomes "abc.pdf".
                Issue.FileName = Path.GetFileName(Issue.FileName.Replace(_PreviewIssuePath, ""));
                // CreateDirectory does nothing if the project folder already exists, so it is safe
                // to call on every save.
                Directory.CreateDirectory(destinationPath + Project.ID.ToString());
                var sourceFile = sourcePath + Issue.FileName;
                var destinationFile = destinationPath + Project.ID.ToString() + "/" + Issue.FileName;
                // If the temp file is not found, nothing is moved, but the name is still stored on
                // the issue.
                if (System.IO.File.Exists(sourceFile))
                {
                    System.IO.File.Move(sourceFile, destinationFile);
                }
                _Issue.FileName = Issue.FileName;
            }

            _unitofWork.Issues.Add(_Issue);
            // The issue is added to the unit of work first; only Complete(true) writes it, and a
            // result of 0 makes the request a BadRequest.
            if (_unitofWork.Complete(true)==0)
            {
                var NotSaved = await Task.Run(() =>
                {
                    return BadRequest();
                });
                return NotSaved;
            }

            var HSE = await Task.Run(() =>
            {
                // The ID is read after the save has completed, so it holds the value assigned by
                // the database.
                return Json(_Issue.ID);
            });
            return HSE;
        }


        /// <summary>
        /// Loads the existing issue, checks permission against its own project, maps the request
        /// onto it, restores the creation dates, then syncs the attachment on disk before
        /// committing.
        /// </summary>
        [HttpPut("{GUID}")]
        public async Task<IActionResult> Put(Guid GUID, [FromBody] PMIS.Infrastructure.ViewModels.Problem.Issue Issue)
        {
            if (!ModelState.IsValid)
            {
                var InvalidState = await Task.Run(() =>
                {
                    return BadRequest();
                });
                return InvalidState;
            }

            // _Issue is the loaded entity itself, so mapping onto it in place lets Complete(true)
            // persist the changes.
            var _Issue = _unitofWork.IssueExtend.GetByGUID(GUID);
            var Project = _Issue.Project;
            var User = _unitofWork.UserExtend.GetByGUID(HttpContext.User.GetUserGUID());
            var issueSecretaryUserID = MyType.CInt(_unitofWork.PortalConfigs.GetAll().Where(x => x.KeyParam == "IssueSecretaryUserID").FirstOrDefault().KeyValue);

            if (User.UserTypeID != Project.IssueUserTypeID && User.ID != issueSecretaryUserID)
            {
                var NotAccess = await Task.Run(() =>
                {
                    return BadRequest("شما مجاز به تعریف و یا ویرایش مشکلات و تنگناها نمیباشد و تنها " + Project.IssueUserType.Name + " مجاز به تعریف و یا ویرایش میباشد.");
                });
                return NotAccess;
            }
            var WorkPackage = _unitofWork.WorkPackageExtend.GetByGUID(Issue.WorkPackageGUID);
            // The old file name and the creation dates are captured before mapping, because Map
            // overwrites them with whatever the client sent.
            var DBFileName = _Issue.FileName;
            var LastCreateDate = _Issue.CreateDate;
            var LastCreateShamsiDate = _Issue.CreateShamsiDate;

            // Maps onto the existing instance instead of creating a new one; GUID and the creation
            // dates are then restored so the record keeps its identity and origin.
            _mapper.Map(Issue, _Issue);
            _Issue.WorkPackageID = WorkPackage.ID;
            _Issue.GUID = GUID;
            _Issue.RaiseShamsiDate = MyType.CPersian(Issue.RaiseDate);
            _Issue.FileLetterShamsiDate = MyType.CPersian(Issue.FileLetterDate);
            _Issue.CreateDate = LastCreateDate;
            _Issue.CreateShamsiDate = LastCreateShamsiDate;

            var destinationPath = _config["FoldersPath:IssuePath"];
            var sourcePath = _config["FoldersPath:IssuePathTemp"];
            var downloadIssuePath = _config["FoldersPath:DownloadIssuePath"];
            var _PreviewIssuePath = _config["FoldersPath:PreviewIssuePath"];

            if ((Issue.FileName != null) && (Issue.FileName.Length > 0))
            {
                Issue.FileName = Path.GetFileName(Issue.FileName.Replace(_PreviewIssuePath, ""));
                // A name equal to the stored one means the attachment is unchanged, so no file is
                // touched.
                if (Issue.FileName != DBFileName)
                {
                    Directory.CreateDirectory(destinationPath + Project.ID.ToString());
                    var sourceFile = sourcePath + Issue.FileName;
                    var destinationFile = destinationPath + Project.ID.ToString() + "/" + Issue.FileName;
                    var DBDestinationFile = destinationPath + Project.ID.ToString() + "/" + DBFileName;
                    // The previous attachment is deleted from the project folder before the new
                    // one is moved in from temp.
                    if (System.IO.File.Exists(DBDestinationFile))
                    {
                        System.IO.File.Delete(DBDestinationFile);
                    }
                    if (System.IO.File.Exists(sourceFile))
                    {
                        System.IO.File.Move(sourceFile, destinationFile);
                    }
                }
                _Issue.FileName = Issue.FileName;
            }
            else
            {
                // An empty or null incoming FileName means the attachment was removed, so the
                // stored file is deleted and the column cleared. With no stored name the path ends
                // in "/", and File.Exists returns false for it.
                var path = destinationPath + Project.ID.ToString() + "/" + DBFileName;
                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }
                _Issue.FileName = null;
            }

            if (_unitofWork.Complete(true)==0)
            {
                var NotSaved = await Task.Run(() =>
                {
                    return BadRequest();
                });
                return NotSaved;
            }

            var HSE = await Task.Run(() =>
            {
                return Json(_Issue.ID);
            });
            return HSE;
        }

        /// <summary>
        /// Sets the status to 1, the value the grid's ShowOpenIssue filter keeps, after the same
        /// permission check used for edits.
        /// </summary>
        [HttpGet("OpenIssue/{GUID}/{UserGUID}")]
        public async Task<IActionResult> OpenIssue(Guid GUID, Guid UserGUID)
        {

            var _Issue = _unitofWork.IssueExtend.GetByGUID(GUID);
            var User = _unitofWork.UserExtend.GetByGUID(HttpContext.User.GetUserGUID());
            var Project = _Issue.Project;
            var issueSecretaryUserID= MyType.CInt(_unitofWork.PortalConfigs.GetAll().Where(x => x.KeyParam == "IssueSecretaryUserID").FirstOrDefault().KeyValue);

            if (User.UserTypeID != Project.IssueUserTypeID && User.ID != issueSecretaryUserID)
            {
                var NotAccess = await Task.Run(() =>
                {
                    return BadRequest("شما مجاز به تعریف و یا ویرایش مشکلات و تنگناها نمیباشد و تنها " + Project.IssueUserType.Name + " مجاز به تعریف و یا ویرایش میباشد.");
                });
                return NotAccess;
            }

            _Issue.IssueStatusID = 1;
            if (_unitofWork.Complete(true)==0)
            {
                var NotSaved = await Task.Run(() =>
                {
                    return BadRequest();
                });
                return NotSaved;
            }

            var HSE = await Task.Run(() =>
            {
                return Ok();
            });
            return HSE;
        }

        /// <summary>
        /// Sets the status to 2, the counterpart of OpenIssue's 1, after the same permission check.
        /// </summary>
        [HttpGet("CloseIssue/{GUID}/{UserGUID}")]
        public async Task<IActionResult> CloseIssue(Guid GUID, Guid UserGUID)
        {

            var _Issue = _unitofWork.IssueExtend.GetByGUID(GUID);
            var User = _unitofWork.UserExtend.GetByGUID(HttpContext.User.GetUserGUID());
            var Project = _Issue.Project;
            var issueSecretaryUserID = MyType.CInt(_unitofWork.PortalConfigs.GetAll().Where(x => x.KeyParam == "IssueSecretaryUserID").FirstOrDefault().KeyValue);

            if (User.UserTypeID != Project.IssueUserTypeID && User.ID != issueSecretaryUserID)
            {
                var NotAccess = await Task.Run(() =>
                {
                    return BadRequest("شما مجاز به تعریف و یا ویرایش مشکلات و تنگناها نمیباشد و تنها " + Project.IssueUserType.Name + " مجاز به تعریف و یا ویرایش میباشد.");
                });
                return NotAccess;
            }

            _Issue.IssueStatusID = 2;
            if (_unitofWork.Complete(true) == 0)
            {
                var NotSaved = await Task.Run(() =>
                {
                    return BadRequest();
                });
                return NotSaved;
            }

            var HSE = await Task.Run(() =>
            {
                return Ok();
            });
            return HSE;
        }

        /// <summary>
        /// Removes the issue only if the caller passes the edit permission and the issue has no
        /// solutions; otherwise a BadRequest with a message is returned.
        /// </summary>
        [HttpGet("Delete/{GUID}/{UserGUID}")]
        public async Task<IActionResult> Delete(Guid GUID, Guid UserGUID)
        {
            var _Issue = _unitofWork.IssueExtend.GetByGUID(GUID);
            var User = _unitofWork.UserExtend.GetByGUID(HttpContext.User.GetUserGUID());
            var Project = _Issue.Project;
            var issueSecretaryUserID = MyType.CInt(_unitofWork.PortalConfigs.GetAll().Where(x => x.KeyParam == "IssueSecretaryUserID").FirstOrDefault().KeyValue);

            if (User.UserTypeID != Project.IssueUserTypeID && User.ID != issueSecretaryUserID)
            {
                var NotAccess = await Task.Run(() =>
                {
                    return BadRequest("شما مجاز به تعریف و یا ویرایش مشکلات و تنگناها نمیباشد و تنها " + Project.IssueUserType.Name + " مجاز به تعریف و یا ویرایش میباشد.");
                });
                return NotAccess;
            }
            
            // An issue with any solution is refused, so solutions are never left without their
            // issue.
            if (_Issue.Solutions.Count() > 0)
            {
                var IssueCantRemove = await Task.Run(() =>
                {
                    return BadRequest("این مسئله شامل راهکار میباشد و قابل حذف نیست");
                });
                return IssueCantRemove;

            }

            _unitofWork.Issues.Remove(_Issue);
            if (_unitofWork.Complete(true)==0)
            {
                var NotSaved = await Task.Run(() =>
                {
                    return BadRequest();
                });
                return NotSaved;
            }

            var HSE = await Task.Run(() =>
            {
                return Ok();
            });
            return HSE;
        }

        /// <summary>
        /// Saves each uploaded file in the temp folder under a fresh GUID name that keeps the
        /// lowercased extension, and returns the preview path the client later sends back as
        /// FileName to Post or Put.
        /// </summary>
        [HttpPost]
        [DisableRequestSizeLimit]
        [Route("UploadFile")]
        public async Task<IActionResult> UploadFile()
        {
            var FileExtention = "";
            var sourcePath = _config["FoldersPath:IssuePathTemp"];
            var _PreviewIssuePath = _config["FoldersPath:PreviewIssuePath"];
            var guid = Guid.Empty;
            string filename = guid.ToString();
            foreach (var file in Request.Form.Files)
            {
                var dotIndex = file.FileName.LastIndexOf('.');
                // The extension is taken from the last dot, so "Report.v2.PDF" gives ".pdf"; a
                // name with no dot gives "".
                FileExtention = dotIndex >= 0 ? file.FileName.Substring(dotIndex, file.FileName.Length - dotIndex).ToLower() : "";
                // A new name is generated for each file, and only the last one's name reaches the
                // response. With no files the response holds Guid.Empty's text and no extension.
                filename = Guid.NewGuid().ToString();
                // Empty files still get a generated name but are not written to disk.
                if (file.Length > 0)
                {
                    using (var filestream = new FileStream(Path.Combine(sourcePath, filename + FileExtention), FileMode.Create))
                    {
                        file.CopyTo(filestream);
                    }
                }
            }
            var HSE = await Task.Run(() =>
            {
                return Json(_PreviewIssuePath + filename.ToString() + FileExtention);
            });
            return HSE;
        }
        [HttpGet]
        [Route("RemoveFile/{IssueGUID}")]
        public async Task<IActionResult> RemoveFile(Guid IssueGUID,Guid UserGUID)
        {
            var HSE = await Task.Run(() =>
            {
                return Ok();
            });
            return HSE;
        }
    }
}
