/*
 * Describes one progress picture with its report, work envelope, work package, uploading user,
 * file links and ordering, plus a small work-envelope lookup row.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.Gallery
{
    public partial class ProjectProgressImages
    {
        public Guid? GUID { get; set; }
        public int? ProjectReportID { get; set; }
        public int? ReportNO { get; set; }
        public string PictureTitle { get; set; }
        public string PictureLocation { get; set; }

        public int WorkEnvelopeID { get; set; }
        public string WorkEnvelopeName { get; set; }

        public int? WorkPackageID { get; set; }
        public string WorkPackageName { get; set; }
        /// <summary>
        /// WorkPackageGUID and UserGUID are non-nullable and default to Guid.Empty, while the
        /// matching IDs are int? and default to null.
        /// </summary>
        public Guid WorkPackageGUID { get; set; }

        public int? UserID { get; set; }
        public string UserFullName { get; set; }

        public string UserTypeName { get; set; }
        public Guid UserGUID { get; set; }

        public string FileName { get; set; }
        public string PreviewLink { get; set; }
        public string OrginalLink { get; set; }
        /// <summary>
        /// isActive and CanModify are bool?, so each can be null as well as true or false.
        /// </summary>
        public bool? isActive { get; set; }
        public int RowOrder { get; set; }
        public bool? CanModify { get; set; }
        public Guid WeeklyReportGUID { get; set; }
    }


    public partial class WorkEnvelope
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }
}
