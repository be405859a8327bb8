/*
 * Actual percent complete for one work package in one week; the percent is nullable, so a week may
 * have no value.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.WeeklyReport
{
    public class WR_WorkPackageExecutorValue
    {
        public Guid WorkPackageGUID { get; set; }
        public int WeekNo { get; set; }
        public decimal? ActualPercentComplete { get; set; }

    }
}
