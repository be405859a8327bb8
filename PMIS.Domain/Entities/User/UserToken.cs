/*
 * Entity Framework entity for auth.UserTokens that stores a token string for a user, together with
 * an IP address and both a DateTime and a string date.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Domain.Entities.DataWarehouse;
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.WeeklyReport;
using PMIS.Domain.Entities.Problem;


namespace PMIS.Domain.Entities.User
{
    [Table("UserTokens", Schema = "auth")]
    public class UserToken
    {

        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        public int ID { get; set; }
        /// <summary>
        /// UserID and UserGUID both identify the user, but there is no User navigation, so the code
        /// that writes rows must keep the two consistent.
        /// </summary>
        public int UserID { get; set; }
        public Guid UserGUID { get; set; }
        public string Token { get; set; }
        public string IPAddress { get; set; }
        public DateTime gDate { get; set; }
        public string sDate { get; set; }
    }
}
