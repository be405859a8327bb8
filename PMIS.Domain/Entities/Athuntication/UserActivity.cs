/*
 * Entity Framework entity for auth.UserActivities, with one row per recorded user action: the
 * software operation involved, the IP address, the time and whether it succeeded.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Domain.Entities.DataWarehouse;
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.WeeklyReport;
using PMIS.Domain.Entities.Problem;


namespace PMIS.Domain.Entities.Athuntication
{
    [Table("UserActivities", Schema = "auth")]

    public class UserActivity
    {
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]

        public int ID { get; set; }
        /// <summary>
        /// UserID is nullable and has no User navigation, so an activity can be stored without a
        /// known user.
        /// </summary>
        public int? UserID { get; set; }
        public int SoftwareOperationID { get; set; }
        public string IPAddress { get; set; }
        /// <summary>
        /// The time is kept twice, as the DateTime gDate and the strings sDate and sTime. Nothing
        /// here derives one from the other, so writers must keep them consistent.
        /// </summary>
        public DateTime gDate { get; set; }
        public string sDate { get; set; }
        public string sTime { get; set; }
        public string Description { get; set; }
        public bool isSuccess { get; set; }

        public virtual AthunticationBaseTable.SoftwareOperation SoftwareOperation { get; set; }
    }
}
