/*
 * Schedule pattern for a user type per reporting period type: start and end day numbers with
 * TimeSpan times, a flow level and a final-approval flag. It lacks the project keys and
 * MaxPeriodDay held by ProjectUserTypeSchedule.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.ProjectInfo
{
    public class UserTypeSchedulePattern
    {
        #region Properties

        public int ID { get; set; }
        public int ReportPeriodTypeID { get; set; }
        public int UserTypeID { get; set; }
        public int UserTypeName { get; set; }

        public int StartDay { get; set; }
        public TimeSpan StratTime { get; set; }

        public int EndDay { get; set; }
        public TimeSpan EndTime { get; set; }
        public bool FinalApproved { get; set; }
        public int FlowLevel { get; set; }

        #endregion Properties
    }
}
