/*
 * Builds gallery views of project progress images by joining each stored image row with its
 * project report, uploader, work envelope and work package. GetItem loads one image by GUID and
 * resolves each related row with its own query. GetAll composes a single deferred query filtered
 * by project and weekly report. Both build the image link from the base URL, the project ID and
 * the file name joined by backslashes, and both put that same string in OrginalLink and
 * PreviewLink. GetAll also decides for each row whether the calling user may modify the image.
 */
using Microsoft.AspNetCore.Http;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.Gallery;
using System;
using System.Linq;

namespace PMIS.Domain.Repository.Gallery
{
    public class RepositoryProjectProgressImages: IRepositoryProjectProgressImages
    {
        protected readonly PMISDBContext Context;
        public RepositoryProjectProgressImages(PMISDBContext context)
        {
            Context = context;
        }
        /// <summary>
        /// Expects the GUID to match an image whose report, user, work envelope and work package
        /// all exist, since every related value is read directly from those rows. CanModify is set
        /// to true here whoever asks.
        /// </summary>
        public ProjectProgressImages GetItem(Guid GUID, string URL)
        {
            var projectProgressImages = Context.ProjectProgressImagess.Where(x => x.GUID == GUID).FirstOrDefault();
            var cProjectReport = Context.ProjectReports.Where(x => x.ID == projectProgressImages.ProjectReportID).FirstOrDefault();
            var cUser = Context.Users.Where(X => X.ID == projectProgressImages.UserID).FirstOrDefault();
            var cWorkEnvelope = Context.WorkEnvelopes.Where(x => x.ID == projectProgressImages.WorkEnvelopeID).FirstOrDefault();
            var cWorkPackage = Context.WorkPackages.Where(x => x.ID == projectProgressImages.WorkPackageID).FirstOrDefault();

            var ins = new ProjectProgressImages();
            ins.FileName = projectProgressImages.FileName;
            ins.GUID = projectProgressImages.GUID;
            ins.isActive = projectProgressImages.isActive;
            // With URL "img", project ID 7 and file "a.jpg" the link becomes img\7\a.jpg; the
            // preview link below is the identical string.
            ins.OrginalLink = URL + @"\" + cProjectReport.ProjectID.ToString() + @"\" + projectProgressImages.FileName; ;
            ins.PictureLocation = projectProgressImages.PictureLocation;
            ins.PictureTitle = projectProgressImages.PictureTitle;
            ins.PreviewLink = URL + @"\" + cProjectReport.ProjectID.ToString() + @"\" + projectProgressImages.FileName; ;
            ins.ProjectReportID = projectProgressImages.ProjectReportID;
            ins.ReportNO = cProjectReport.ReportNO;
            ins.RowOrder = projectProgressImages.RowOrder;
            ins.UserFullName = cUser.Name + " " + cUser.Family;
            ins.UserID = projectProgressImages.UserID;
            ins.WorkEnvelopeID = projectProgressImages.WorkEnvelopeID;
            ins.UserTypeName = cUser.UserType.Name;
            ins.WorkEnvelopeName = cWorkEnvelope.Name;
            ins.WorkPackageGUID = cWorkPackage.GUID.Value;
            ins.WorkPackageName = cWorkPackage.Name;
            ins.WorkPackageID = cWorkPackage.ID;
            ins.CanModify = true;
            return ins;
        }

        /// <summary>
        /// Returns a query that has not yet run; the caller's ID and admin flag are worked out once
        /// here, before enumeration. All joins are inner, so an image is left out when any joined
        /// row is missing, including reports with no weekly report, whose nullable WeeklyReportID
        /// is matched through the int? cast. Rows come back in RowOrder.
        /// </summary>
        public IQueryable<ProjectProgressImages> GetAll(Guid ProjectGUID, Guid WeeklyReportGUID, Guid UserGUID, string URL)
        {
            var cUser = Context.Users.Where(X => X.GUID == UserGUID).FirstOrDefault();
            // An unknown UserGUID yields ID 0 and no admin rights, so CanModify is then true only
            // for images whose UserID is 0.
            int cUserID = cUser == null ? 0 : cUser.ID;
            bool isAdmin = cUser != null && cUser.UserTypeID == (int)CommonPMIS.UserTypeEnum.Admin;
            return from ProjectProgressImage in Context.ProjectProgressImagess
                   join ProjectReport in Context.ProjectReports on ProjectProgressImage.ProjectReportID equals ProjectReport.ID
                   join Project in Context.Projects on ProjectReport.ProjectID equals Project.ID
                   join WeeklyReport in Context.WeeklyReports on ProjectReport.WeeklyReportID equals (int?)WeeklyReport.ID
                   join User in Context.Users on ProjectProgressImage.UserID equals User.ID
                   join UserType in Context.UserTypes on User.UserTypeID equals UserType.ID
                   join WorkEnvelope in Context.WorkEnvelopes on ProjectProgressImage.WorkEnvelopeID equals WorkEnvelope.ID
                   join WorkPackage in Context.WorkPackages on ProjectProgressImage.WorkPackageID equals WorkPackage.ID
                   where Project.GUID == ProjectGUID && WeeklyReport.GUID == WeeklyReportGUID
                   orderby ProjectProgressImage.RowOrder
                   select new ProjectProgressImages
                   {
                       // CanModify lets admins modify every image and other users only the images
                       // they uploaded; both links share one path built from the base URL, the
                       // project ID and the file name.
                       FileName = ProjectProgressImage.FileName,
                       GUID = ProjectProgressImage.GUID,
                       isActive = ProjectProgressImage.isActive,
                       OrginalLink = URL + @"\" + ProjectReport.ProjectID.ToString() + @"\" + ProjectProgressImage.FileName,
                       PictureLocation = ProjectProgressImage.PictureLocation,
                       PictureTitle = ProjectProgressImage.PictureTitle,
                       PreviewLink = URL + @"\" + ProjectReport.ProjectID.ToString() + @"\" + ProjectProgressImage.FileName,
                       ProjectReportID = ProjectProgressImage.ProjectReportID,
                       ReportNO = ProjectReport.ReportNO,
                       RowOrder = ProjectProgressImage.RowOrder,
                       UserFullName = User.Name + " " + User.Family,
                       UserID = ProjectProgressImage.UserID,
                       UserGUID = User.GUID,
                       WorkEnvelopeID = ProjectProgressImage.WorkEnvelopeID,
                       UserTypeName = UserType.Name,
                       WorkEnvelopeName = WorkEnvelope.Name,
                       WorkPackageGUID = WorkPackage.GUID.Value,
                       WorkPackageName = WorkPackage.Name,
                       WorkPackageID = WorkPackage.ID,
                       WeeklyReportGUID = WeeklyReport.GUID,
                       CanModify = isAdmin || ProjectProgressImage.UserID == cUserID
                   };
        }
    }
}
