/*
 * Maps a problem raised in a weekly report to WR_Problem. Each row holds its type, description,
 * proposed solution and who executes it, the solution date in both forms, and a status, with each
 * lookup linked by a nullable id.
 */
using PMIS.Domain.Entities.BaseTable;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.WeeklyReport
{
    [Table("WR_Problem")]
    public class WR_Problem
    {
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        [Column("WR_ProblemID")]
        public int ID { get; set; }
        /// <summary>
        /// Unlike the Guid in WR_CriticalTask and WR_ProjectMilestone, this one is nullable.
        /// </summary>
        [Column("ProblemGuid")]
        public Guid? GUID { get; set; }
        public int? WeeklyReportID { get; set; }
        /// <summary>
        /// ProblemID has no navigation property here, unlike ProblemTypeID and ProblemStatusID.
        /// </summary>
        public int? ProblemID { get; set; }
        public int? ProblemTypeID { get; set; }
        [StringLength(250)]
        public string ProblemDescription { get; set; }
        [StringLength(250)]
        public string ProblemSolution { get; set; }
        [StringLength(250)]
        public string SolutionExecutor { get; set; }
        [Column(TypeName = "date")]
        public DateTime? SolutionDate { get; set; }
        [StringLength(10)]
        public string SolutionShamsiDate { get; set; }
        public int? ProblemStatusID { get; set; }
        public int? ProblemVersion { get; set; }
        public virtual ProblemStatus ProblemStatus { get; set; }
        public virtual ProblemType ProblemType { get; set; }
        public virtual WeeklyReport WeeklyReport { get; set; }
    }
}
