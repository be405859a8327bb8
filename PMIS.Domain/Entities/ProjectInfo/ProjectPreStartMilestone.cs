/*
 * Holds the planned baseline finish date of a pre-start milestone for a project, numbered by
 * BaselineNo so one milestone can have several baselines.
 */
using PMIS.Domain.Entities.BaseTable;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.ProjectInfo
{
    [Table("ProjectPreStartMilestone")]
    public class ProjectPreStartMilestone
    {

        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Column("ProjectPreStartMilestoneID")]
        public int ID { get; set; }
        /// <summary>
        /// ProjectID is optional, yet PreStartMilestoneID is required, so a baseline can lack a
        /// project but never a milestone.
        /// </summary>
        public Nullable<int> ProjectID { get; set; }
        public Nullable<int> BaselineNo { get; set; }
        public int PreStartMilestoneID { get; set; }

        /// <summary>
        /// The date column keeps only the day part of BaselineFinish.
        /// </summary>
        [Column(TypeName = "date")]
        public Nullable<System.DateTime> BaselineFinish { get; set; }

        [StringLength(10)]
        public string BaselineShamsiFinish { get; set; }

        public virtual PreStartMilestone PreStartMilestone { get; set; }

        public virtual Project Project { get; set; }
    }
}
