/*
 * Entity Framework lookup entity for the RiskProbablity table: a named probability level with a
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
  [Table("RiskProbablity")]
  public class RiskProbablity
  {
    public RiskProbablity()
    {
      this.WR_Risks = new HashSet<WR_Risk>();
    }

    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    [Key]
    [Column("RiskProbablityID")]
    public int ID { get; set; }

    /// <summary>
    /// RiskProbablityValue is a nullable int, so it holds whole numbers only and may be absent.
    /// </summary>
    public int? RiskProbablityValue { get; set; }

    [StringLength(50)]
    [Column("RiskProbablityName")]
    public string Name { get; set; }

    [StringLength(150)]
    public string RiskProbablityDesc { get; set; }

    public bool? RiskProbablityDisabled { get; set; }


    public virtual ICollection<WR_Risk> WR_Risks { get; set; }
  }
}
