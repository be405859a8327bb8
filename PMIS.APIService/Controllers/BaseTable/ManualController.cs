/*
 * Serves the manual records of the API under api/Manual: listing, counting, reading, creating,
 * editing, toggling and deleting them, plus uploading their files. Data goes through the
 * IUnitOfWork repositories and AutoMapper between view models and entities, and every write ends
 * with Complete(true), where a return of 0 becomes a 400. File handling needs a fixed order of
 * calls: UploadFile first saves the file to the temp folder and returns a preview path. Post or
 * Put then take that path back, strip its prefix and move the file into the manual folder, under a
 * subfolder named after the manual type ID.
 */
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.FileSystemGlobbing.Internal;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using PMIS.APIService.HelperClass;
using PMIS.APIService.Services;
using PMIS.Domain.Repository;
using PMIS.Infrastructure;
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.Athuntication;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace PMIS.APIService.Controllers.BaseTable
{
    /// <summary>
    /// Every action needs an authenticated caller and is open to cross-origin calls under the
    /// PMISPolicy CORS policy.
    /// </summary>
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class ManualController : Controller
    {
        /// <summary>
        /// Gives access to all repositories and to Complete, which saves the pending changes of a
        /// request in one call.
        /// </summary>
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;
        /// <summary>
        /// Supplies the FoldersPath settings. The paths are joined by plain string concatenation,
        /// so each folder value needs a trailing separator.
        /// </summary>
        private readonly IConfiguration _config;

        public ManualController( IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor, IConfiguration config)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
            _config = config;
        }

        [HttpPost("GetAllManualForGrid")]
        public async Task<IActionResult> GetAllManualForGrid([FromBody] int ManualTypeID,[FromHeader] HeaderHelper HeaderHelper)
        {

            // The second argument is true only when the requested type ID is 0.
            var AllIssue = _unitofWork.ManualExtend.GetByManualTypeID(ManualTypeID : ManualTypeID , (ManualTypeID==0));

            // The filter header counts as absent when it is null, empty or the literal text
            // "null", which some clients send for an unset value.
            if (HeaderHelper.filter != null && HeaderHelper.filter != "null" && HeaderHelper.filter != "")
                AllIssue = AllIssue.Where(w => w.Name.Contains(HeaderHelper.filter));

            AllIssue = AllIssue.OrderByDescending(o => o.ManualTypeID).OrderByDescending(o => o.ManualDate);

            // The total is counted before paging, so the client gets the full match count and can
            // build its pager from it.
            var TotalCount = AllIssue.Count();

            List<Infrastructure.ViewModels.Manual.Manual> All = AllIssue.ToList();


            // Paging applies only for a positive page size. For example, TakeIndex 20 with
            // pageSize 10 returns items 21 to 30, and pageSize 0 returns every match.
            if (HeaderHelper.pageSize > 0)
                AllIssue = AllIssue.Skip(HeaderHelper.TakeIndex).Take(HeaderHelper.pageSize);

            // The download folder goes back with the rows so the client can build file links from
            // ManualTypeID and ManualFileName.
            var _ManualPath = _config["FoldersPath:DownloadManualPath"];


            var result = await Task.Run(() => Json(new { AllIssue = AllIssue, TotalCount = TotalCount , DownLoadManualPath = _ManualPath }));
            return result;
        }

        [HttpGet("{GUID}")]
        public async Task<IActionResult> Get(Guid GUID)
        {
            var _ManualPath = _config["FoldersPath:DownloadManualPath"];

            // If no manual has this GUID and GetByGUID returns null, reading its fields below
            // throws.
            var ExsitIssue = _unitofWork.ManualExtend.GetByGUID(GUID);
            var Manual = new PMIS.Infrastructure.ViewModels.Manual.Manual();
            Manual.GUID = ExsitIssue.GUID;
            Manual.Name = ExsitIssue.Name;
            Manual.ManualDescription = ExsitIssue.ManualDescription;
            // The stored date passes through MyType.CGregorian here, while Post and Put store the
            // incoming date through MyType.CPersian.
            Manual.ManualDate = MyType.CGregorian(ExsitIssue.ManualDate);
            Manual.ManualTypeID = ExsitIssue.ManualTypeID;
            Manual.ManualFileName = ExsitIssue.ManualFileName;
            Manual.ManualFilePath = ExsitIssue.ManualFilePath;
            Manual.ManualDisabled = ExsitIssue.ManualDisabled;

            var result = await Task.Run(() => Json(Manual));
            return result;
        }

        [HttpGet("CountOfManualType")]
        public async Task<IActionResult> CountOfManualType()
        {
            var All = _unitofWork.Manuals.GetAll();
            // Only rows whose flag is exactly false are counted, so rows with a null
            // ManualDisabled fall outside all four totals. Each of the four counts is a separate
            // pass over All.
            var Type1 = All.Where(x=>x.ManualTypeID == 1 && x.ManualDisabled == false).Count(); //راهنمای عملکرد
            var Type2 = All.Where(x => x.ManualTypeID == 2 && x.ManualDisabled == false).Count(); //منوال شاخص ها
            var Type3 = All.Where(x=>x.ManualTypeID == 3 && x.ManualDisabled == false).Count();//مفاهیم
            var Type4 = All.Where(x=>x.ManualTypeID == 4 && x.ManualDisabled == false).Count();//پرسشهای متداول

            var result = await Task.Run(() => Json(new { Type1 = Type1, Type2 = Type2 , Type3 = Type3 , Type4 = Type4}));
            return result;
        }



        [HttpGet("GetManualTypes")]
        public async Task<IActionResult> GetManualTypes()
        {
            var All = _unitofWork.ManualTypes.GetAll();
            // The types are sorted by Name before mapping, so the list keeps that order.
            var ManualTypes = _mapper.Map<List<PMIS.Infrastructure.ViewModels.Manual.ManualType>>(All.OrderBy(o => o.Name));
            var result = await Task.Run(() => Json(ManualTypes));
            return result;
        }



        [HttpPost]
        public async Task<IActionResult> Post([FromBody] PMIS.Infrastructure.ViewModels.Manual.Manual Manual)
        {
            if (!ModelState.IsValid)
            {
                var result1 = await Task.Run(() => BadRequest());
                return result1;
            }
            // Validation runs first, and only then is the create permission checked. Both failures
            // return 400, and the permission failure carries its message.
            PermisionResult PermisionResult = _unitofWork.UserExtend.UserPermission((int)AccessID.CreateManual);
            if (!PermisionResult.HasPermision)
            {
                var result1 = await Task.Run(() => BadRequest( PermisionResult.ErrorMessage));
                return result1;
            }

            var _Manual = _mapper.Map<Domain.Entities.Manual.Manual>(Manual);

            // A new GUID is assigned here, so any GUID sent in the body is replaced.
            _Manual.GUID = System.Guid.NewGuid();

            _Manual.ManualTypeID = Manual.ManualTypeID;
            _Manual.ManualDate = MyType.CPersian(Manual.ManualDate);
            _Manual.ManualDescription = Manual.ManualDescription;
            _Manual.ManualDisabled = Manual.ManualDisabled;
            _Manual.ManualFileName = Manual.ManualFileName;

            var _TempPath = _config["FoldersPath:TempPath"];
            var _ManualPath = _config["FoldersPath:ManualPath"];
            var _PreviewManualPath = _config["FoldersPath:DownloadTempPath"];

            // Only the root manual folder is stored as the path. The file itself lives one level
            // deeper, in a subfolder named after the type ID.
            _Manual.ManualFilePath = _ManualPath;

            if (Manual.ManualFileName != null && Manual.ManualFileName.Length > 0)
            {
                // The client sends back the preview path that UploadFile returned. Removing the
                // DownloadTempPath prefix and taking the file name leaves the bare temp name, for
                // example "3f2a.pdf".
                Manual.ManualFileName = Path.GetFileName(Manual.ManualFileName.Replace(_PreviewManualPath, ""));
                // CreateDirectory does nothing when the folder already exists, so the type
                // subfolder is made on demand.
                Directory.CreateDirectory(_ManualPath + Manual.ManualTypeID.ToString());

                String FileTempDestination = _TempPath + Manual.ManualFileName;
                String FileNewDestination = _ManualPath + Manual.ManualTypeID.ToString() + "/" + Manual.ManualFileName;
                // If the temp file is missing, nothing is moved, but the name below is still
                // saved.
                if (System.IO.File.Exists(FileTempDestination))
                {
                    System.IO.File.Move(FileTempDestination, FileNewDestination);
                }
                _Manual.ManualFileName = Manual.ManualFileName;
            }

            _unitofWork.Manuals.Add(_Manual);

            if (_unitofWork.Complete(true) == 0)
            {
                var result1 = await Task.Run(() => BadRequest());

                return result1;
            }

            // Returns the numeric ID of the new entity as it stands after Complete, not its GUID.
            var result = await Task.Run(() => Json(_Manual.ID));

            return result;
        }


        [HttpPut("{GUID}")]
        public async Task<IActionResult> Put(Guid GUID, [FromBody]PMIS.Infrastructure.ViewModels.Manual.Manual Manual)
        {
            if (!ModelState.IsValid)
            {
                var result1 = await Task.Run(() => BadRequest());
                return result1;
            }
            PermisionResult PermisionResult = _unitofWork.UserExtend.UserPermission((int)AccessID.EditManual);
            if (!PermisionResult.HasPermision)
            {
                var result1 = await Task.Run(() => BadRequest(PermisionResult.ErrorMessage));
                return result1;
            }

            var ExsitIssue = _unitofWork.ManualExtend.GetByGUID(GUID);

            // The old file name and type are saved before Map overwrites the entity, because the
            // old file's location below is built from them.
            var TempManualFileName = ExsitIssue.ManualFileName;
            var TempManualTypeID = ExsitIssue.ManualTypeID;
            _mapper.Map(Manual, ExsitIssue);

            // The route GUID is written back after mapping, so a GUID in the body cannot replace
            // the record's key.
            ExsitIssue.GUID = GUID;
            ExsitIssue.ManualDate = MyType.CPersian(Manual.ManualDate);

            var _TempPath = _config["FoldersPath:TempPath"];
            var _ManualPath = _config["FoldersPath:ManualPath"];
            var _PreviewManualPath = _config["FoldersPath:DownloadTempPath"];

            ExsitIssue.ManualFilePath = _ManualPath;
            // This is where the current file sits: the manual folder, then the old type ID, then
            // the old name.
            String FileOldFileDestination = _ManualPath + TempManualTypeID.ToString() + "/" + TempManualFileName;

            if (Manual.ManualFileName != null && Manual.ManualFileName.Length > 0)
            {
                Manual.ManualFileName = Path.GetFileName(Manual.ManualFileName.Replace(_PreviewManualPath, ""));
                Directory.CreateDirectory(_ManualPath + Manual.ManualTypeID.ToString());

                String FileTempDestination = _TempPath + Manual.ManualFileName;
                String FileNewFileDestination = _ManualPath + Manual.ManualTypeID.ToString() + "/" + Manual.ManualFileName;

                //اگر فایل جدیدی آپلود شده باشد بایستی قبلی حذف و فایل جدید جایگزین میشود
                if (Manual.ManualFileName != TempManualFileName)
                {
                    if (System.IO.File.Exists(FileOldFileDestination))
                    {
                        System.IO.File.Delete(FileOldFileDestination);
                    }
                    if (System.IO.File.Exists(FileTempDestination))
                    {
                        System.IO.File.Move(FileTempDestination, FileNewFileDestination);
                    }
                }
                //اگر نوع راهنما تغییر کرده باشد فایل قبلی به پوشه نوع جدید منتقل میشود
                else if (FileOldFileDestination != FileNewFileDestination && System.IO.File.Exists(FileOldFileDestination))
                {
                    System.IO.File.Move(FileOldFileDestination, FileNewFileDestination);
                }
                ExsitIssue.ManualFileName = Manual.ManualFileName;
            }
            else
            {
                // An empty file name clears the attachment. The stored file is deleted and the
                // name is set to null.
                if (System.IO.File.Exists(FileOldFileDestination))
                {
                    System.IO.File.Delete(FileOldFileDestination);
                }
                ExsitIssue.ManualFileName = null;
            }
            if (_unitofWork.Complete(true) == 0)
            {
                var result1 = await Task.Run(() => BadRequest());

                return result1;
            }

            var result = await Task.Run(() => Json(ExsitIssue.ID));

            return result;
        }





        [HttpGet("OpenIssue/{GUID}/{UserGUID}")]
        public async Task<IActionResult> OpenIssue(Guid GUID, Guid UserGUID)
        {
            // Works on issues rather than manuals, and takes the acting user from the caller's
            // claims.
            var ExsitIssue = _unitofWork.IssueExtend.GetByGUID(GUID);
            var User = _unitofWork.UserExtend.GetByGUID(HttpContext.User.GetUserGUID());

            var Project = ExsitIssue.Project;
            // Reads the secretary user ID from the portal config row with key
            // IssueSecretaryUserID. If that row is absent, FirstOrDefault returns null and reading
            // KeyValue throws.
            var SecretaryID = MyType.CInt(_unitofWork.PortalConfigs.GetAll().Where(x => x.KeyParam == "IssueSecretaryUserID").FirstOrDefault().KeyValue);

            // Allowed callers are users whose type matches the project's IssueUserTypeID, plus the
            // configured secretary. The 400 message names the project's issue user type.
            if (User.UserTypeID != Project.IssueUserTypeID && User.ID != SecretaryID)
            {
                var result1 = await Task.Run(() => BadRequest("شما مجاز به تعریف و یا ویرایش مشکلات و تنگناها نمیباشد و تنها " + Project.IssueUserType.Name + " مجاز به تعریف و یا ویرایش میباشد."));
                return result1;
            }

            // Sets the issue's status ID to 1 and saves it.
            ExsitIssue.IssueStatusID = 1;
           
            if (_unitofWork.Complete(true) == 0)
            {
                var result1 = await Task.Run(() => BadRequest());

                return result1;
            }

            var result = await Task.Run(() => Ok());

            return result;
        }


        [HttpGet("Delete/{GUID}/{UserGUID}")]
        public async Task<IActionResult> Delete(Guid GUID, Guid UserGUID)
        {
            // Needs the DeleteManual permission. The database row is removed through the Manuals
            // repository.
            PermisionResult PermisionResult = _unitofWork.UserExtend.UserPermission((int)AccessID.DeleteManual);
            if (!PermisionResult.HasPermision)
            {
                var result1 = await Task.Run(() => BadRequest(PermisionResult.ErrorMessage));
                return result1;
            }

            var Project = _unitofWork.ManualExtend.GetByGUID(GUID);
            var User = _unitofWork.UserExtend.GetByGUID(UserGUID);



            _unitofWork.Manuals.Remove(Project);

            if (_unitofWork.Complete(true) == 0)
            {
                var result1 = await Task.Run(() => BadRequest());

                return result1;
            }

            var result = await Task.Run(() => Ok());

            return result;
        }

        [HttpGet("DeActive/{GUID}/{UserGUID}")]
        public async Task<IActionResult> DeActive(Guid GUID, Guid UserGUID)
        {
            // Toggling reuses the EditManual permission rather than a separate one.
            PermisionResult PermisionResult = _unitofWork.UserExtend.UserPermission((int)AccessID.EditManual);
            if (!PermisionResult.HasPermision)
            {
                var result1 = await Task.Run(() => BadRequest(PermisionResult.ErrorMessage));
                return result1;
            }

            var ExsitIssue = _unitofWork.ManualExtend.GetByGUID(GUID);

            // A null flag is first set to false, so the toggle below turns it into true, and the
            // ternary's null branch is never taken.
            if (ExsitIssue.ManualDisabled == null)
                ExsitIssue.ManualDisabled = false;

            ExsitIssue.ManualDisabled = (ExsitIssue.ManualDisabled == null) ? null : !(Boolean)ExsitIssue.ManualDisabled;

            if (_unitofWork.Complete(true) == 0)
            {
                var result1 = await Task.Run(() => BadRequest());

                return result1;


            }
            var result = await Task.Run(() => Ok());

            return result;
        }


        [HttpPost]
        [DisableRequestSizeLimit]
        [Route("UploadFile")]
        public async Task<IActionResult> UploadFile()
        {
            var FileExtention = "";
            var _TempPath = _config["FoldersPath:TempPath"];

            var _PreviewManualPath = _config["FoldersPath:DownloadTempPath"];

            // With no files in the form, the response is the preview path plus the empty GUID text
            // and no extension.
            var guid = Guid.Empty;
            var filename = guid.ToString();

            foreach (var file in Request.Form.Files)
            {
                // Each file gets a fresh GUID name that keeps its lowercased original extension,
                // so uploads with the same name do not clash in the temp folder.
                FileExtention = Path.GetExtension(file.FileName).ToLower();
                filename = System.Guid.NewGuid().ToString();

                // Zero-length files are not written, yet their generated name can still be the one
                // returned.
                if (file.Length > 0)
                {
                    using (var fileStream = new FileStream(Path.Combine(_TempPath, filename + FileExtention), FileMode.Create))
                    {
                        file.CopyTo(fileStream);
                    }
                }
            }

            // Only the last file's name is returned, prefixed with the preview folder. Post and
            // Put expect this exact string back.
            var result = await Task.Run(() => Json(_PreviewManualPath + filename.ToString() + FileExtention));
            return result;
        }


        [HttpGet]
        [Route("RemoveFile/{IssueGUID}")]
        public async Task<IActionResult> RemoveFile(Guid IssueGUID, Guid UserGUID)
        {
            // Answers every request with an empty 200 response.
            var result = await Task.Run(() => Ok());
            return result;
        }

    }

}
