/*
 * Entity Framework lookup entity for the ProjectType table that classifies Project rows. ID and
 * Name map to ProjectTypeID and ProjectTypeName, and Name is optional with a 100-character limit.
 * ProjectTypeDisabled is nullable, and the constructor seeds Projects with an empty set.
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
  [Table("ProjectType")]
  public class ProjectType
  {
    public ProjectType()
    {
      this.Projects = new HashSet<Project>();
    }

    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    [Key]
    [Column("ProjectTypeID")]
    public int ID { get; set; }

    [StringLength(100)]
    [Column("ProjectTypeName")]
    public string Name { get; set; }

    public bool? ProjectTypeDisabled { get; set; }


    public virtual ICollection<Project> Projects { get; set; }
  }
}
