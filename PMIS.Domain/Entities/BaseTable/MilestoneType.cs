/*
 * Entity Framework lookup entity for the MilestoneType table. It names a kind of milestone under a
 * MilestoneSubCategory and lists the ProjectMilestone rows that use it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Domain.Entities.DataWarehouse;
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.WeeklyReport;
using PMIS.Domain.Entities.Problem;

namespace PMIS.Domain.Entities.BaseTable
{
  [Table("MilestoneType")]
  public class MilestoneType
  {
    public MilestoneType()
    {
      this.ProjectMilestones = new HashSet<ProjectMilestone>();
    }

    /// <summary>
    /// Column attributes map the short property names ID, GUID and Name to the prefixed columns
    /// MilestoneTypeID, MilestoneTypeGuid and MilestoneTypeName. LINQ queries use the property
    /// names, while raw SQL needs the column names.
    /// </summary>
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    [Key]
    [Column("MilestoneTypeID")]
    public int ID { get; set; }

    [Column("MilestoneTypeGuid")]
    public Guid GUID { get; set; }

    public int MilestoneSubCategoryID { get; set; }

    [StringLength(250)]
    [Column("MilestoneTypeName")]
    public string Name { get; set; }

    [StringLength(250)]
    public string MilestoneTypeEnglishName { get; set; }

    public string MilestoneEvidenceNote { get; set; }

    /// <summary>
    /// MilestoneTypeDisabled is a non-nullable bool, so it starts false on a new instance. Unlike
    /// the nullable disable flags in other lookups, it has no unset state.
    /// </summary>
    public bool MilestoneTypeDisabled { get; set; }



    public virtual MilestoneSubCategory MilestoneSubCategory { get; set; }
    public virtual ICollection<ProjectMilestone> ProjectMilestones { get; set; }
  }
}
