/*
 * Entity Framework lookup entity for the ProblemType table that classifies WR_Problem rows. It
 * exposes the ProblemTypeID and ProblemTypeName columns as ID and Name and has a nullable disable
 * flag.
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
  [Table("ProblemType")]
  public class ProblemType
  {
    public ProblemType()
    {
      // Seeding an empty set lets code add problems to a new type without a null check.
      this.WR_Problems = new HashSet<WR_Problem>();
    }

    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    [Key]
    [Column("ProblemTypeID")]
    public int ID { get; set; }

    [StringLength(50)]
    [Column("ProblemTypeName")]
    public string Name { get; set; }

    public bool? ProblemTypeDisabled { get; set; }


    public virtual ICollection<WR_Problem> WR_Problems { get; set; }
  }
}
