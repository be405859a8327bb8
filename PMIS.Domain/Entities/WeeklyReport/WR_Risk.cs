/*
 * Maps a risk recorded in a weekly report for a work package to WR_Risk. Each row holds the risk's
 * response, description and status, its RBS entry, and its type, probability and consequence, each
 * linked through a nullable id to its own lookup entity.
 */
using PMIS.Domain.Entities.BaseTable;
using PMIS.Domain.Entities.ProjectInfo;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.WeeklyReport
{
    [Table("WR_Risk")]
    public class WR_Risk
    {
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        [Column("WR_RiskID")]
        public int ID { get; set; }
        public int? WeeklyReportID { get; set; }
        public int? WorkPackageID { get; set; }
        /// <summary>
        /// Each lookup id pairs by name with a navigation below, so a null id leaves that
        /// navigation empty.
        /// </summary>
        public int? RBSID { get; set; }
        public int? RiskTypeID { get; set; }
        public int? RiskProbablityID { get; set; }
        public int? RiskConsequenceID { get; set; }
        [StringLength(350)]
        public string RiskResponse { get; set; }
        public int? RiskStatusID { get; set; }
        [StringLength(250)]
        public string RiskDescription { get; set; }
        public int? RiskVersion { get; set; }
        public virtual RBS RBS { get; set; }
        public virtual RiskConsequence RiskConsequence { get; set; }
        public virtual RiskProbablity RiskProbablity { get; set; }
        public virtual RiskStatus RiskStatus { get; set; }
        public virtual RiskType RiskType { get; set; }
        public virtual WeeklyReport WeeklyReport { get; set; }
        public virtual WorkPackage WorkPackage { get; set; }
    }
}
