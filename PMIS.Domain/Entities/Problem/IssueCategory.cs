/*
 * Lookup in prj.IssueCategory, keyed by column IssueCategoryID mapped to property ID, with a name
 * and a RowOrder.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.Problem
{
    [Table("IssueCategory", Schema = "prj")]
    public class IssueCategory
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Column("IssueCategoryID")]
        public int ID { get; set; }
        public string Name { get; set; }
        public int RowOrder { get; set; }
    }
}
