/*
 * Maps the MCCompany lookup table in the default schema. Each row is a named company that projects
 * refer to, and the constructor gives Projects an empty set.
 */
using PMIS.Domain.Entities.ProjectInfo;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.BaseTable
{
    [Table("MCCompany")]
    public  class MCCompany
    {
        public MCCompany()
        {
            Projects = new HashSet<Project>();
        }
     
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        [Column("MCCompanyID")]
        public int ID { get; set; }
        /// <summary>
        /// Unlike Area or ExecutorNOC, the name is optional here: there is no Required attribute,
        /// only a 150-character cap.
        /// </summary>
        [StringLength(150)]
        [Column("MCCompanyName")]
        public string Name { get; set; }
        public bool? MCCompanyDisabled { get; set; }

        public virtual ICollection<Project> Projects { get; set; }
    }
}
