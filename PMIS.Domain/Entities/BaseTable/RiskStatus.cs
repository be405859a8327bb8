/*
 * Entity Framework lookup entity naming a risk status that WR_Risk rows reference. It has no
 * [Table] attribute, so its table name comes from the context's conventions. ID and Name map to
 * the RiskStatusID and RiskStatusName columns.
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
  public class RiskStatus
  {
    public RiskStatus()
    {
      this.WR_Risks = new HashSet<WR_Risk>();
    }

    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    [Key]
    [Column("RiskStatusID")]
    public int ID { get; set; }

    [StringLength(50)]
    [Column("RiskStatusName")]
    public string Name { get; set; }

    public bool? RiskStatusDisabled { get; set; }


    public virtual ICollection<WR_Risk> WR_Risks { get; set; }
  }
}
