/*
 * Entity Framework lookup entity for the OrderType table: a named order category with a disable
 * flag, referenced by WR_Order rows through WR_Orders.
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
  [Table("OrderType")]
  public class OrderType
  {
    public OrderType()
    {
      this.WR_Orders = new HashSet<WR_Order>();
    }

    /// <summary>
    /// The Column attributes map ID and Name to the OrderTypeID and OrderTypeName columns.
    /// </summary>
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    [Key]
    [Column("OrderTypeID")]
    public int ID { get; set; }

    [StringLength(50)]
    [Column("OrderTypeName")]
    public string Name { get; set; }

    /// <summary>
    /// OrderDisabled is nullable, so readers must decide how to treat null alongside true and
    /// false.
    /// </summary>
    public bool? OrderDisabled { get; set; }


    public virtual ICollection<WR_Order> WR_Orders { get; set; }
  }
}
