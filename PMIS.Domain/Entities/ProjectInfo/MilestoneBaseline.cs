/*
 * Maps one baseline finish date of a project milestone to the MilestoneBaseline table. Each row
 * has a database identity key, is tied by ProjectMilestoneID to its ProjectMilestone, and holds
 * the date both as a date column and as a Shamsi string.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.ProjectInfo
{
    [Table("MilestoneBaseline")]
    public class MilestoneBaseline
    {
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        [Column("MilestoneBaselineID")]
        public int ID { get; set; }
        [Column("MilestoneBaselineGuid")]
        public Guid GUID { get; set; }
        public int BaselineNo { get; set; }
        public int ProjectMilestoneID { get; set; }
        [Column(TypeName = "date")]
        public DateTime? BaselineFinish { get; set; }
        [StringLength(10)]
        public string BaselineShamsiFinish { get; set; }

        public virtual ProjectMilestone ProjectMilestone { get; set; }
    }
}
