/*
 * Lookup in prj.SolutionStatus, keyed by column SolutionStatusID, with a name and an OrderItem
 * value.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.Problem
{
    [Table("SolutionStatus", Schema = "prj")]
    public class SolutionStatus
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Column("SolutionStatusID")]
        public int ID { get; set; }
        public string Name { get; set; }
        public int OrderItem { get; set; }
    }
}
