/*
 * One project picture or file entry with its path, file name, display order, description and
 * owner. Every value-type field except ID is nullable.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.ProjectInfo
{
    public class ProjectPicture
    {
        #region Properties

        public int ID { get; set; }

        public int? WorkPackageID { get; set; }

        public bool? IsShapeFile { get; set; }

        public string Path { get; set; }

        public string FileName { get; set; }

        /// <summary>
        /// DisplayOrder is nullable, so code that orders pictures by it has to decide where null
        /// entries go.
        /// </summary>
        public int? DisplayOrder { get; set; }

        public string Description { get; set; }

        public int? UserID { get; set; }

        public bool? isActive { get; set; }

        public Guid? GUID { get; set; }
        #endregion Properties
    }
}
