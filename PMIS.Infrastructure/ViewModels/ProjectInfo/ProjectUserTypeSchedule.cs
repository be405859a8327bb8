/*
 * Schedule entry for one user type on a project's reporting period type. It holds start and end
 * day numbers, each with a TimeSpan time, plus a flow level, a final-approval flag and
 * MaxPeriodDay. All are non-nullable, so unset values read as 0, false or TimeSpan.Zero.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.ProjectInfo
{
    public class ProjectUserTypeSchedule
    {
        #region Properties

        public int ID { get; set; }
        public int ProjectID { get; set; }
        public Guid ProjectGUID { get; set; }
        public int ReportPeriodTypeID { get; set; }
        public string ReportPeriodTypeName { get; set; }
        public int UserTypeID { get; set; }
        public string UserTypeName { get; set; }

        public int StartDay { get; set; }
        public TimeSpan StartTime { get; set; }

        public int EndDay { get; set; }
        public TimeSpan EndTime { get; set; }
        public bool FinalApproved { get; set; }
        public int FlowLevel { get; set; }
        public int MaxPeriodDay { get; set; }

        #endregion Properties
    }
}
