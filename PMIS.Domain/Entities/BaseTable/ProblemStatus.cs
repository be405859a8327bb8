/*
 * Entity Framework lookup entity naming a status that WR_Problem rows reference. It has no [Table]
 * attribute, so its table name comes from the context's conventions, unlike the explicitly named
 * lookups beside it.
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
  public class ProblemStatus
  {
    public ProblemStatus()
    {
      this.WR_Problems = new HashSet<WR_Problem>();
    }

    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    [Key]
    [Column("ProblemStatusID")]
    public int ID { get; set; }

    [StringLength(50)]
    [Column("ProblemStatusName")]
    public string Name { get; set; }

    /// <summary>
    /// ProblemStatusDisabled is nullable, so null is a state distinct from false.
    /// </summary>
    public bool? ProblemStatusDisabled { get; set; }


    public virtual ICollection<WR_Problem> WR_Problems { get; set; }
  }
}
