/*
 * EF Core entity for table WorkPackage: a numbered package of work in a project, with an optional
 * type, a disabled flag and its baselines. The key and GUID map to the columns WorkPackageID and
 * WorkPackageGuid.
 */
using PMIS.Domain.Entities.BaseTable;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.ProjectInfo
{
    [Table("WorkPackage")]
    public class WorkPackage
    {
        public WorkPackage()
        {
            this.WorkPackageBaselines = new HashSet<WorkPackageBaseline>();
        }

        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Column("WorkPackageID")]
        public int ID { get; set; }

        [Column("WorkPackageGuid")]
        public Nullable<System.Guid> GUID { get; set; }
        public int ProjectID { get; set; }

        public string WorkPackageNo { get; set; }
        public string Name { get; set; }
        public Nullable<int> WorkPackageTypeID { get; set; }
        public Nullable<bool> WpDisabled { get; set; }

        public virtual Project Project { get; set; }
        public virtual WorkPackageType WorkPackageType { get; set; }
        public virtual ICollection<WorkPackageBaseline> WorkPackageBaselines { get; set; }
    }
}
