/*
 * Maps the Contractor lookup table and holds the projects that refer to each contractor. No schema
 * is set, so the table falls to the context's default schema.
 */
using PMIS.Domain.Entities.ProjectInfo;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.BaseTable
{
    [Table("Contractor")]
    public class Contractor
    {
        public Contractor()
        {
            Projects = new HashSet<Project>();
        }

        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        [Column("ContractorID")]
        public int ID { get; set; }
        /// <summary>
        /// Name has no Required attribute, so the ContractorName column may be null. Only its
        /// length is capped, at 150.
        /// </summary>
        [StringLength(150)]
        [Column("ContractorName")]
        public string Name { get; set; }
        public bool? ContractorDisabled { get; set; }

        public virtual ICollection<Project> Projects { get; set; }
    }
}
