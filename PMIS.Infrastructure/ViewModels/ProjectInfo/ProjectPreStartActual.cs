/*
 * Actual and forecast finish for one pre-start milestone of a project, with project and milestone
 * names for display. Each finish is held both as a nullable DateTime and as a separate string, and
 * nothing here keeps the two in step.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.ProjectInfo
{
    public class ProjectPreStartActual
    {
        #region Properties

        public int ID { get; set; }
        public int ProjectID { get; set; }

        public string ProjectName { get; set; }

        public int PreStartMilestoneID { get; set; }

        public string PreStartMilestoneName { get; set; }

        public DateTime? ActualFinish { get; set; }

        public string ActualShamsiFinish { get; set; }

        public DateTime? ForecastFinish { get; set; }

        public string ForecastShamsiFinish { get; set; }

        #endregion Properties
    }
}
