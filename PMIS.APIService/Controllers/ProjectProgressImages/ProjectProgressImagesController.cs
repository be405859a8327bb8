/*
 * Handles progress photos for project weekly reports through an ASP.NET Core API. UploadFile
 * writes each posted image into the temp folder under a new GUID name and returns a preview path
 * built from the download temp path. Post then receives the photo's metadata and that path or
 * name, moves the file into a per-project gallery folder, writes a 170x110 thumbnail beside it and
 * stores the record through the unit of work. The GET actions read work envelopes and gallery
 * records, passing the configured gallery download path to the repository. All folder locations
 * come from the FoldersPath configuration section.
 */
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using PMIS.APIService.HelperClass;
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Domain.Repository;
using PMIS.Infrastructure;
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.Gallery;
using PMIS.Infrastructure.ViewModels.ProjectInfo;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading.Tasks;

namespace PMIS.APIService.Controllers.ProjectProgressImages
{
    /// <summary>
    /// Every action requires an authenticated user, and cross-origin calls are governed by the
    /// named CORS policy.
    /// </summary>
    [Authorize]
    [Route("api/[controller]")]
    [EnableCors("PMISPolicy")]
    public class ProjectProgressImagesController : Controller
    {
        private readonly IUnitOfWork _unitofWork;
        private readonly IMapper _mapper;
        private readonly IConfiguration _config;

        public ProjectProgressImagesController(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor, IConfiguration config)
        {
            _mapper = mapper;
            _unitofWork = unitOfWork;
            _config = config;
        }

        [HttpGet("WorkEnvelope")]
        public async Task<IActionResult> WorkEnvelope()
        {
            // All work envelopes are sorted by RowOrder before mapping, so the client receives
            // them in display order.
            var data = _unitofWork.WorkEnvelopes.GetAll();
            var WorkEnvelopes = _mapper.Map<List<WorkEnvelope>>(data.OrderBy(o => o.RowOrder));
            // Task.Run only wraps building the JSON result; the repository read above has already
            // run synchronously.
            var result = await Task.Run(() =>
            {
                return Json(
                      new
                      {
                          data = WorkEnvelopes
                      });
            });
            return result;
        }

        [HttpGet, Route("GetAllByProjectGUIDWeeklyReportGUID/{ProjectGUID}/{WeeklyReportGUID}/{UserGUID}")]
        public async Task<IActionResult> GetAllByProjectGUIDWeeklyReportGUID(Guid ProjectGUID, Guid WeeklyReportGUID, Guid UserGUID)
        {
            string DownloadProjectGalleryPath = _config["FoldersPath:DownloadProjectGalleryPath"];
            // The user filter is taken from the signed-in user's claims through GetUserGUID.
            var GalleryData = _unitofWork.ProjectProgressImageExtend.GetAll(ProjectGUID, WeeklyReportGUID, HttpContext.User.GetUserGUID(), DownloadProjectGalleryPath);
            // ToList runs the repository query before serialization, so the response holds a
            // concrete list.
            var result = await Task.Run(() =>
            {
                return Json(
                      new
                      {
                          data = GalleryData.ToList(),
                          state = true
                      });
            });
            return result;
        }


        [HttpGet, Route("GetItem/{ProjectProgressImagesGUID}")]
        public async Task<IActionResult> GetItem(Guid ProjectProgressImagesGUID)
        {
            string DownloadProjectGalleryPath = _config["FoldersPath:DownloadProjectGalleryPath"];
            // The configured download gallery path is handed to the repository together with the
            // image GUID.
            var CurrentWeekPercents = _unitofWork.ProjectProgressImageExtend.GetItem(ProjectProgressImagesGUID , DownloadProjectGalleryPath);
            var result = await Task.Run(() =>
            {
                return Json(
                      new
                      {
                          data = CurrentWeekPercents
                      });
            });
            return result;
        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody]PMIS.Infrastructure.ViewModels.Gallery.ProjectProgressImages objInput)
        {
            // The record's owner is the signed-in user; if that user is not in the database, the
            // request ends with 400 Bad Request before anything is written.
            var Userobj = _unitofWork.UserExtend.GetByGUID(HttpContext.User.GetUserGUID());
            if (Userobj == null)
            {
                var errorResult = await Task.Run(() =>
                {
                    return BadRequest(" کاربر یافت نشد");
                });

                return errorResult;
            }
            // The work package must exist because only its numeric ID is stored on the image
            // record.
            var workPackage = _unitofWork.WorkPackageExtend.GetByGUID(objInput.WorkPackageGUID);
            if (workPackage == null)
            {
                var errorResult = await Task.Run(() =>
                {
                    return BadRequest(" بسته کاری یافت نشد");
                });

                return errorResult;
            }

            var WeeklyReportGUID = _unitofWork.WeeklyReportExtend.GetByGUID(objInput.WeeklyReportGUID).GUID;
            // The project report linked to the weekly report supplies both the record's
            // ProjectReportID and the ProjectID that names the gallery folder.
            var ProjectReport = _unitofWork.ProjectReportExtend.GetProjectReportByWeeklyReportGUID(WeeklyReportGUID);
            // Each new record gets a fresh GUID and starts active. RowOrder is converted with
            // MyType.CInt.
            var ProjectProgressImages = new PMIS.Domain.Entities.Gallery.ProjectProgressImages
            {
                FileName = objInput.FileName,
                GUID = Guid.NewGuid(),
                isActive = true,
                PictureLocation = objInput.PictureLocation,
                PictureTitle = objInput.PictureTitle,
                RowOrder = MyType.CInt(objInput.RowOrder),
                UserID = Userobj.ID,
                WorkPackageID = workPackage.ID,
                WorkEnvelopeID = objInput.WorkEnvelopeID,
                ProjectReportID = ProjectReport.ID
            };
            var TempPath = _config["FoldersPath:TempPath"];
            var DownloadTempPath = _config["FoldersPath:DownloadTempPath"];
            var ProjectGalleryPath = _config["FoldersPath:ProjectGalleryPath"];
            var DownloadProjectGalleryPath = _config["FoldersPath:DownloadProjectGalleryPath"];

            // File handling is skipped when no file name is sent, and the record is still saved
            // without an image.
            if (ProjectProgressImages.FileName != null && ProjectProgressImages.FileName.Length > 0)
            {
                // The client may send the preview path returned by UploadFile. Removing the
                // DownloadTempPath prefix and calling GetFileName leaves only the stored name,
                // e.g. "<DownloadTempPath>abc.png" becomes "abc.png".
                ProjectProgressImages.FileName = System.IO.Path.GetFileName(ProjectProgressImages.FileName.Replace(DownloadTempPath, ""));

                // CreateDirectory does nothing if the project folder already exists, so repeated
                // uploads for a project reuse it.
                System.IO.Directory.CreateDirectory(ProjectGalleryPath + ProjectReport.ProjectID.ToString());

                // Here folder and file names are joined by plain concatenation, so TempPath and
                // ProjectGalleryPath must end with a separator.
                string SourcePath = TempPath + ProjectProgressImages.FileName;
                String DestinationPath = ProjectGalleryPath + ProjectReport.ProjectID.ToString() + "/" + ProjectProgressImages.FileName;
                // The move happens only when the temp file is present. Image.FromFile below then
                // opens the destination, and it throws if no file reached that location.
                if (System.IO.File.Exists(SourcePath))
                {
                    System.IO.File.Move(SourcePath, DestinationPath);
                }


                // The extension runs from the last dot to the end and is lowercased, e.g.
                // "abc.png" gives ".png".
                string FileExtention = ProjectProgressImages.FileName.Substring(ProjectProgressImages.FileName.LastIndexOf('.'), ProjectProgressImages.FileName.Length - ProjectProgressImages.FileName.LastIndexOf('.')).ToLower();

                // Removing the extension gives the base name for the thumbnail, e.g. "abc.png"
                // gives "abc".
                string OldFileName = ProjectProgressImages.FileName.Replace(FileExtention, "");
                using (var img = System.Drawing.Image.FromFile(DestinationPath))
                {
                    // The thumbnail is a fixed 170x110 pixels regardless of the source's aspect
                    // ratio.
                    var thumbNail = img.GetThumbnailImage(170, 110, new Image.GetThumbnailImageAbort(ThumbnailCallback), IntPtr.Zero);

                    // The thumbnail is written beside the original as "abc_thumb.png", and its
                    // format is chosen from the extension.
                    thumbNail.Save(System.IO.Path.Combine(ProjectGalleryPath + ProjectReport.ProjectID.ToString() + "/", OldFileName + "_thumb" + FileExtention), GetExtntionConvert(FileExtention));
                }
            }

            _unitofWork.ProjectProgressImagess.Add(ProjectProgressImages);
            // The record is persisted only after the file move and thumbnail succeed; an exception
            // above leaves nothing saved.
            _unitofWork.Complete(true);
            var result = await Task.Run(() =>
            {
                return Ok();
            });
            return result;
        }

        /// <summary>
        /// Returns true unconditionally; it is supplied as the abort delegate that
        /// GetThumbnailImage requires.
        /// </summary>
        public bool ThumbnailCallback()
        {
            return true;
        }

        /// <summary>
        /// Matching ignores case, so ".JPEG" maps to Jpeg. Any extension not listed, including an
        /// empty one, falls back to Jpeg.
        /// </summary>
        private System.Drawing.Imaging.ImageFormat GetExtntionConvert(string extention)
        {
            ImageFormat j = System.Drawing.Imaging.ImageFormat.Jpeg;
            ImageFormat p = System.Drawing.Imaging.ImageFormat.Png;
            ImageFormat gi = System.Drawing.Imaging.ImageFormat.Gif;
            ImageFormat bm = System.Drawing.Imaging.ImageFormat.Bmp;
            switch (extention.ToLower())
            {
                case ".jpg":
                case ".jpeg":
                    return j;
                case ".png":
                    return p;
                case ".bmp":
                    return bm;
                case ".gif":
                    return gi;
                default:
                    return j;
            }
        }



        /// <summary>
        /// DisableRequestSizeLimit lifts the server's request body cap; the only size check is the
        /// per-file limit in the loop.
        /// </summary>
        [HttpPost, DisableRequestSizeLimit, Route("UploadFile")]
        public async Task<IActionResult> UploadFile()
        {
            string FileExtention = "";
            string TempPath = _config["FoldersPath:TempPath"];
            string _PreviewPath = _config["FoldersPath:DownloadTempPath"];
            List<string> FormatsCanBeUploaded;
            string filename = Guid.Empty.ToString();

            // These are compared with the lowercased extension, so "photo.PNG" is accepted.
            FormatsCanBeUploaded = new List<string>(new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp" });
            // Files are checked one at a time. The first file that fails returns 400, and files
            // already written earlier in the loop stay in the temp folder.
            foreach (var file in Request.Form.Files)
            {
                //Get Extention
                FileExtention = System.IO.Path.GetExtension(file.FileName).ToLower();
                //Check File Type 
                if (!FormatsCanBeUploaded.Contains(FileExtention))
                {
                    var format = await Task.Run(() =>
                    {
                        return BadRequest("سیستم تنها از فرمتهای JPG,JPEG,GIF,PNG,BMP پشتیبانی میکند");
                    });
                    return format;
                }
                //Check File Size 
                if (file.Length > 1024 * 1024 * 5)
                {
                    var size = await Task.Run(() =>
                    {
                        return BadRequest("حجم فایل نمیتواند بیشتر از 5 مگابایت باشد.");
                    });
                    return size;
                }


                // A new GUID names every file. A zero-length file still gets a name, but nothing
                // is written for it.
                filename = Guid.NewGuid().ToString();
                if (file.Length > 0)
                {
                    using (var stream = new System.IO.FileStream(System.IO.Path.Combine(TempPath, filename + FileExtention), System.IO.FileMode.Create))
                    {
                        file.CopyTo(stream);
                    }
                }

            }


            // filename and FileExtention are overwritten on each pass, so the response describes
            // only the last file processed. Path is the prefix that Post later strips.
            var result = await Task.Run(() =>
            {
                return Json(
                      new
                      {
                          Path = _PreviewPath + (filename.ToString() + FileExtention),
                          ImageName = filename.ToString() + FileExtention
                      });
            });
            return result;
        }
        /// <summary>
        /// Responds with 200 OK in every case.
        /// </summary>
        [HttpGet, Route("RemoveFile/{ImageGUID}/{URL}/{UserGUID}")]
        public async Task<IActionResult> RemoveFile(Guid ImageGUID, string URL , Guid UserGUID)
        {
            string imageFileName = "";
            string FileExtention = "";
            if (ImageGUID == Guid.Empty)
            {
                string TempPath = _config["FoldersPath:TempPath"];
                string _PreviewPath = _config["FoldersPath:DownloadTempPath"];
                FileExtention = System.IO.Path.GetExtension(URL).ToLower();
            }

            var result = await Task.Run(() =>
            {
                return Ok();
            });
            return result;
        }

    }



}
