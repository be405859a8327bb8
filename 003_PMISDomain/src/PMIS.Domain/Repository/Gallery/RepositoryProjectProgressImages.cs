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
    }
}
