/*
 * Lookup in prj.IssueStatus: column IssueStatusID maps to property ID, and each row has a name.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.Problem
{
    [Table("IssueStatus", Schema = "prj")]
    public class IssueStatus
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Column("IssueStatusID")]
        public int ID { get; set; }
        public string Name { get; set; }
    }
}
