/*
 * Minimal milestone item for a selection list: a nullable GUID key and a MilestoneTitle.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.ProjectInfo
{
    public class ProjectMilestoneFroCombo
    {
        public Guid? GUID { get; set; }

        public string MilestoneTitle { get; set; }
    }
}
