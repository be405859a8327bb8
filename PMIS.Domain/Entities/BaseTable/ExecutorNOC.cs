/*
 * Maps dbo.ExecutorNOC, a lookup of names that projects refer to. ID and Name map to the
 * ExecutorNOCID and ExecutorNOCName columns, and Projects starts empty for new instances.
 */
using PMIS.Domain.Entities.ProjectInfo;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.BaseTable
{
    [Table("ExecutorNOC", Schema = "dbo")]
    public  class ExecutorNOC
    {
        public ExecutorNOC()
        {
            Projects = new HashSet<Project>();
        }

        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        [Column("ExecutorNOCID")]
        public int ID { get; set; }
        [Required]
        [StringLength(100)]
        [Column("ExecutorNOCName")]
        public string Name { get; set; }
        /// <summary>
        /// Nullable, so null, true and false can all be stored; nothing here sets a default.
        /// </summary>
        public bool? ExecutorNOCDisabled { get; set; }

        public virtual ICollection<Project> Projects { get; set; }
    }
}
