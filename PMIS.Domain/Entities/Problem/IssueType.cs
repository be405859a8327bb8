/*
 * Lookup in prj.IssueType: column IssueTypeID maps to property ID, and each row has a name.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.Problem
{
    [Table("IssueType", Schema = "prj")]
    public class IssueType
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Column("IssueTypeID")]
        public int ID { get; set; }
        public string Name { get; set; }
    }
}
