/*
 * Entity Framework join entity in Auth.UserProjects that links a user to a project under a
 * specific software. Unlike UserOperation and UserRole, ProjectID here is non-nullable, so every
 * row names a project.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Domain.Entities.WeeklyReport;

namespace PMIS.Domain.Entities.Athuntication
{
    [Table("UserProjects", Schema = "Auth")]
    public class UserProject
    {

        public int ID { get; set; }
        public int UserID { get; set; }
        public int ProjectID { get; set; }
        public int SoftwareID { get; set; }

        public virtual User User { get; set; }

        public virtual Project Project { get; set; }

        public virtual PMIS.Domain.Entities.Athuntication.AthunticationBaseTable.Software Software { get; set; }
    }


}
