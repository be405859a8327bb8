/*
 * Entity Framework join entity in base.ProjectCompany that links one Project to one Company.
 * ProjectID and CompanyID act as foreign keys for the two navigations by naming convention, and
 * nothing here prevents the same pair appearing twice.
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
    [Table("ProjectCompany", Schema = "base")]
    public class ProjectCompany
    {
 
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]

        public int ID { get; set; }
        public int ProjectID { get; set; }
        public int CompanyID { get; set; }

        public virtual Project Project { get; set; }

        public virtual Company Company { get; set; }
    }
}
