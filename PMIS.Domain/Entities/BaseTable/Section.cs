/*
 * Entity Framework lookup entity for the Section table, naming a section that WeeklyFile and
 * WR_Comment rows are filed under. The constructor seeds both collections with empty sets.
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
  [Table("Section")]
  public class Section
  {
    public Section()
    {
      this.WeeklyFiles = new HashSet<WeeklyFile>();
      this.WR_Comments = new HashSet<WR_Comment>();
    }

    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    [Key]
    [Column("SectionID")]
    public int ID { get; set; }

    [StringLength(150)]
    [Column("SectionName")]
    public string Name { get; set; }

    /// <summary>
    /// SectionDisabled is a non-nullable bool, so a new Section starts with it false. Unlike the
    /// nullable flags in other lookups, it can never be null.
    /// </summary>
    public bool SectionDisabled { get; set; }


    public virtual ICollection<WeeklyFile> WeeklyFiles { get; set; }
    public virtual ICollection<WR_Comment> WR_Comments { get; set; }
  }
}
