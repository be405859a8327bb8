/*
 * Records one user's approval decision on a weekly report in the prj schema table WR_Approved.
 * Each row links the report, the user and the user's type, and keeps the decision date both as a
 * date column and as a Shamsi string.
 */
using PMIS.Domain.Entities.Athuntication;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using PMIS.Domain.Entities.Athuntication.AthunticationBaseTable;

namespace PMIS.Domain.Entities.WeeklyReport
{
    [Table("WR_Approved", Schema = "prj")]
    public class WR_Approved
    {
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        [Column("WR_ApprovedID")]
        public int ID { get; set; }
        public int WeeklyReportID { get; set; }
        public int UserTypeID { get; set; }
        public int UserID { get; set; }
        public bool isApproved { get; set; }
        [StringLength(10)]
        public string ApprovedShamsiDate { get; set; }
        [Column(TypeName = "date")]
        public DateTime? ApprovedDate { get; set; }
        /// <summary>
        /// IPAddress has no StringLength, so no length limit is declared for it.
        /// </summary>
        public string IPAddress { get; set; }
        public virtual WeeklyReport WeeklyReport { get; set; }
        public virtual UserType UserType { get; set; }
        public virtual Athuntication.User User { get; set; }

    }
}
