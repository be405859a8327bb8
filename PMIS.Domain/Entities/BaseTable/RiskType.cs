/*
 * Entity Framework lookup entity for the RiskType table that classifies WR_Risk rows, exposing the
 * RiskTypeID and RiskTypeName columns as ID and Name.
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
  [Table("RiskType")]
  public class RiskType
  {
    public RiskType()
    {
      this.WR_Risks = new HashSet<WR_Risk>();
    }

    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    [Key]
    [Column("RiskTypeID")]
    public int ID { get; set; }

    [StringLength(50)]
    [Column("RiskTypeName")]
    public string Name { get; set; }

    /// <summary>
    /// RiskTypeDisabled is nullable, so null is a state distinct from false.
    /// </summary>
    public bool? RiskTypeDisabled { get; set; }


    public virtual ICollection<WR_Risk> WR_Risks { get; set; }
  }
}
