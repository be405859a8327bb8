/*
 * Lookup in prj.IssuePriority: column IssuePriorityID maps to property ID, and each row has a
 * name.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.Problem
{
    [Table("IssuePriority", Schema = "prj")]
    public class IssuePriority
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Column("IssuePriorityID")]
        public int ID { get; set; }
        public string Name { get; set; }
    }
}
