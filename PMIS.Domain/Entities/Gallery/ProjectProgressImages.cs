/*
 * EF Core entity for table ProjectProgressImages: one picture filed against a project report, a
 * work envelope and a user. It holds a title, location, file name, an active flag and a RowOrder.
 */
using PMIS.Domain.Entities.ProjectInfo;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.Gallery
{
    [Table("ProjectProgressImages")]
    public class ProjectProgressImages
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ID { get; set; }
        public Guid GUID { get; set; }
        public int ProjectReportID { get; set; }
        public int WorkEnvelopeID { get; set; }
        /// <summary>
        /// Unlike the other three IDs, WorkPackageID has no navigation here, so EF Core treats it
        /// as a plain column.
        /// </summary>
        public int WorkPackageID { get; set; }
        public int UserID { get; set; }
        public string PictureTitle { get; set; }
        public string PictureLocation { get; set; }
        public string FileName { get; set; }
        public bool isActive { get; set; }
        public int RowOrder { get; set; }

        public virtual ProjectReport ProjectReport { get; set; }
        public virtual WorkEnvelope WorkEnvelope { get; set; }
        public virtual Athuntication.User User { get; set; }
    }
}
