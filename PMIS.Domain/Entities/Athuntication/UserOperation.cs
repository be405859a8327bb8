/*
 * Entity Framework join entity in Auth.UserOperations that records whether a user holds a given
 * software operation, optionally tied to one project.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Domain.Entities.WeeklyReport;

namespace PMIS.Domain.Entities.Athuntication
{
    [Table("UserOperations", Schema = "Auth")]
    public class UserOperation
    {
        /// <summary>
        /// ID becomes the key by EF naming convention, since there is no [Key] attribute.
        /// </summary>
        public int ID { get; set; }
        public int UserID { get; set; }
        public int? ProjectID { get; set; } // اگر پروژه ای مشخص نشده باشد با مقدار نال لحاظ می‌گردد
        public int SoftwareOperationID { get; set; }
        /// <summary>
        /// Granted stores the outcome, so a row can record a denial as well as a grant.
        /// </summary>
        public bool Granted { get; set; }


        public virtual PMIS.Domain.Entities.Athuntication.AthunticationBaseTable.SoftwareOperation SoftwareOperation { get; set; }

        public virtual Project Project { get; set; }

        public virtual User User { get; set; }
    }
}
