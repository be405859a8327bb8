/*
 * Grid row for a work package with its ID, GUID, number, name, type id and name, and disabled
 * flag; unlike WorkPackage, its GUID is non-nullable.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.ProjectInfo
{
    public class WorkPackageForGrid
    {
        #region Properties
        public int ID { get; set; }

        public Guid GUID { get; set; }

        public string WorkPackageNo { get; set; }

        public string Name { get; set; }

        public string WorkPackageTypeName { get; set; }

        public int WorkPackageTypeID { get; set; }
        public bool WpDisabled { get; set; }
        #endregion Properties
    }
}
