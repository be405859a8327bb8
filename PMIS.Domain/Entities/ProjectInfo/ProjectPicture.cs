/*
 * Maps a stored picture or shape file record to the ProjectPicture table. Each record is tied to a
 * work package and to the user who added it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.ProjectInfo
{
    [Table("ProjectPicture")]
    public class ProjectPicture
    {

        /// <summary>
        /// The key column is named GalleryID in the database but surfaces here as ID.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Column("GalleryID")]
        public int ID { get; set; }

        /// <summary>
        /// Pictures hang off a work package, not directly off a project, so reaching the project
        /// goes through WorkPackage.
        /// </summary>
        public Nullable<int> WorkPackageID { get; set; }
        /// <summary>
        /// IsShapeFile marks rows whose file is a shape file rather than an image; Path and
        /// FileName are kept in separate columns.
        /// </summary>
        public Nullable<bool> IsShapeFile { get; set; }

        [StringLength(150)]
        public string Path { get; set; }

        [StringLength(50)]
        public string FileName { get; set; }
        public Nullable<int> DisplayOrder { get; set; }

        [StringLength(250)]
        public string Description { get; set; }
        public Nullable<int> UserID { get; set; }
        public Nullable<bool> isActive { get; set; }
        public Nullable<System.Guid> GUID { get; set; }


        public virtual Athuntication.User User { get; set; }

        public virtual WorkPackage WorkPackage { get; set; }
    }
}
