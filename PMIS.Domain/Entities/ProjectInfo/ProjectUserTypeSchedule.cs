/*
 * Sets, for one project, user type and report period type, the window in which that user type
 * acts: a start day and time through an end day and time. It also carries a flow level and a
 * final-approval flag.
 */
using PMIS.Domain.Entities.Athuntication.AthunticationBaseTable;
using PMIS.Domain.Entities.BaseTable;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.ProjectInfo
{
    [Table("ProjectUserTypeSchedule", Schema = "prj")]
    public class ProjectUserTypeSchedule
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Column("ProjectUserTypeScheduleID")]
        public int ID { get; set; }
        public int ReportPeriodTypeID { get; set; }
        public int UserTypeID { get; set; }
        public int ProjectID { get; set; }

        /// <summary>
        /// Days are plain ints paired with a time of day, so a window can run across days, for
        /// example from day 1 at 08:00 to day 3 at 17:00.
        /// </summary>
        public int StartDay { get; set; }

        /// <summary>
        /// time(7) keeps a time of day down to 100-nanosecond ticks, matching TimeSpan's
        /// resolution.
        /// </summary>
        [Column(TypeName = "time(7)")]
        public TimeSpan StartTime { get; set; }

        public int EndDay { get; set; }

        [Column(TypeName = "time(7)")]
        public TimeSpan EndTime { get; set; }
        public bool FinalApproved { get; set; }
        /// <summary>
        /// FlowLevel is a required int with no range check here.
        /// </summary>
        public int FlowLevel { get; set; }

        public virtual Project Project { get; set; }
        public virtual UserType UserType { get; set; }

        public virtual ReportPeriodType ReportPeriodType { get; set; }
    }

}
