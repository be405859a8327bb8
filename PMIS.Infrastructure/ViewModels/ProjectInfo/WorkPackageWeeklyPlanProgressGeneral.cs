/*
 * Groups a list of weekly plan progress rows under one replan GUID; the list is null until it is
 * assigned.
 */
using System;
using System.Collections.Generic;

namespace PMIS.Infrastructure.ViewModels.ProjectInfo
{
    public class WorkPackageWeeklyPlanProgressGeneral
    {
        public Guid ProjectReplaneGUID { get; set; }

        public List<WorkPackageWeeklyPlanProgress> WorkPackageWeeklyPlanProgress { get; set; }
    }
}
