/*
 * Entity Framework entity for the ProductComponent table: a numbered, named component that can sit
 * under another component through ParentProductComponentID.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Domain.Entities.DataWarehouse;
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.WeeklyReport;
using PMIS.Domain.Entities.Problem;

namespace PMIS.Domain.Entities.BaseTable
{
  [Table("ProductComponent")]
  public class ProductComponent
  {
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    [Key]
    [Column("ProductComponentID")]
    public int ID { get; set; }

    [StringLength(50)]
    public string ProductComponentNo { get; set; }

    [StringLength(150)]
    [Column("ProductComponentName")]
    public string Name { get; set; }

    /// <summary>
    /// This is a nullable int with no navigation or foreign-key attribute. A component can
    /// therefore have no parent, and walking the hierarchy takes explicit lookups by ID.
    /// </summary>
    public int? ParentProductComponentID { get; set; }

    public bool? ProductComponentDisabled { get; set; }

  }
}
