/*
 * Entity Framework lookup entity for the RiskConsequence table: a named consequence level with a
 * numeric value and a description of up to 150 characters, referenced by WR_Risk rows.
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
  [Table("RiskConsequence")]
  public class RiskConsequence
  {
    public RiskConsequence()
    {
      this.WR_Risks = new HashSet<WR_Risk>();
    }

    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    [Key]
    [Column("RiskConsequenceID")]
    public int ID { get; set; }

    /// <summary>
    /// The value is a nullable decimal, so readers must handle null. RiskProbablityValue is an
    /// int?, and mixing the two in C# arithmetic promotes the result to decimal.
    /// </summary>
    public decimal? RiskConsequenceValue { get; set; }

    [StringLength(50)]
    [Column("RiskConsequenceName")]
    public string Name { get; set; }

    [StringLength(150)]
    public string RiskConsequenceDesc { get; set; }

    public bool? RiskConsequenceDisabled { get; set; }


    public virtual ICollection<WR_Risk> WR_Risks { get; set; }
  }
}
