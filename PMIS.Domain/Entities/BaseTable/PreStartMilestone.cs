/*
 * Entity Framework lookup entity for the PreStartMilestone table: a named milestone filed under a
 * free-text PreStartMilestoneGroup. ProjectPreStartMilestone and ProjectPreStartActual rows
 * reference it, and the constructor gives both collections empty sets.
 */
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
  [Table("PreStartMilestone")]
  public class PreStartMilestone
  {
    public PreStartMilestone()
    {
      this.ProjectPreStartActuals = new HashSet<ProjectPreStartActual>();
      this.ProjectPreStartMilestones = new HashSet<ProjectPreStartMilestone>();
    }

    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    [Key]
    [Column("PreStartMilestoneID")]
    public int ID { get; set; }

    [StringLength(100)]
    [Column("PreStartMilestoneName")]
    public string Name { get; set; }

    [StringLength(50)]
    public string PreStartMilestoneGroup { get; set; }

    /// <summary>
    /// PreStartMilestoneStatus is a nullable int with no lookup navigation, so its meaning rests
    /// entirely on the code that reads it.
    /// </summary>
    public int? PreStartMilestoneStatus { get; set; }

    public bool? PreStartMilestoneDisabled { get; set; }


    public virtual ICollection<ProjectPreStartActual> ProjectPreStartActuals { get; set; }
    public virtual ICollection<ProjectPreStartMilestone> ProjectPreStartMilestones { get; set; }
  }
}
