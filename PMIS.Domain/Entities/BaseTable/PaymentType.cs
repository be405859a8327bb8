/*
 * Entity Framework lookup entity for the PaymentType table, naming a payment category that
 * WR_PaymentRequest rows reference. The constructor seeds WR_PaymentRequests with an empty set, so
 * a new instance never exposes a null collection.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Domain.Entities.DataWarehouse;
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.Gallery;
using PMIS.Domain.Entities.WeeklyReport;
using PMIS.Domain.Entities.Problem;

namespace PMIS.Domain.Entities.BaseTable
{
  [Table("PaymentType")]
  public class PaymentType
  {
    public PaymentType()
    {
      this.WR_PaymentRequests = new HashSet<WR_PaymentRequest>();
    }

    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    [Key]
    [Column("PaymentTypeID")]
    public int ID { get; set; }

    [StringLength(50)]
    [Column("PaymentTypeName")]
    public string Name { get; set; }

    /// <summary>
    /// With no [Column] attribute, this maps to a column named exactly PaymenTypeDisabled. It is
    /// nullable, so null is a third state besides true and false.
    /// </summary>
    public bool? PaymenTypeDisabled { get; set; }

    public virtual ICollection<WR_PaymentRequest> WR_PaymentRequests { get; set; }
  }
}
