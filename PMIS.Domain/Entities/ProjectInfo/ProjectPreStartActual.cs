/*
 * Records, for one project and one pre-start milestone, the actual finish date and a forecast
 * finish date, each with a Shamsi text twin.
 */
using PMIS.Domain.Entities.BaseTable;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.ProjectInfo
{
    [Table("ProjectPreStartActual")]
    public class ProjectPreStartActual
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Column("ProjectPreStartActualID")]
        public int ID { get; set; }
        /// <summary>
        /// Both foreign keys are non-nullable ints, so every row must name a real project and a
        /// pre-start milestone.
        /// </summary>
        public int ProjectID { get; set; }
        public int PreStartMilestoneID { get; set; }

        /// <summary>
        /// A date-typed column stores only the day, so any time of day on the DateTime is dropped
        /// when saved.
        /// </summary>
        [Column(TypeName = "date")]
        public Nullable<System.DateTime> ActualFinish { get; set; }

        /// <summary>
        /// The ten-character Shamsi string is kept separately and is not derived from the DateTime
        /// here; the two can differ if only one is set.
        /// </summary>
        [StringLength(10)]
        public string ActualShamsiFinish { get; set; }

        [Column(TypeName = "date")]
        public Nullable<System.DateTime> ForecastFinish { get; set; }

        [StringLength(10)]
        public string ForecastShamsiFinish { get; set; }

        public virtual PreStartMilestone PreStartMilestone { get; set; }
        public virtual Project Project { get; set; }

    }
}
