/*
 * Entity Framework lookup entity for prj.ProjectContractType, naming a contract type that Project
 * rows reference. Name is required and capped at 100 characters. Unlike most lookups here it has
 * no disable flag, and its Column attributes keep the plain column names ID and Name.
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
    [Table("ProjectContractType", Schema = "prj")]
    public class ProjectContractType
    {
        public ProjectContractType()
        {
            this.Projects = new HashSet<Project>();
        }

        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        [Column("ID")]
        public int ID { get; set; }

        [Required]
        [StringLength(100)]
        [Column("Name")]
        public string Name { get; set; }

        public virtual ICollection<Project> Projects { get; set; }
    }
}
