/*
 * One work package of a project with its number, name, type and disabled flag. GUID is nullable
 * while ProjectGUID is not, so the project key defaults to Guid.Empty when unset.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.ProjectInfo
{
    public class WorkPackage
    {
        #region Properties

        public int ID { get; set; }
        public Guid? GUID { get; set; }

        public Guid ProjectGUID { get; set; }

        public string WorkPackageNo { get; set; }

        public string Name { get; set; }

        public int WorkPackageTypeID { get; set; }

        public string NWorkPackageTypeName { get; set; }
        public bool WpDisabled { get; set; }
        #endregion Properties
    }
}
