/*
 * Baseline finish for one pre-start milestone of a project. Unlike in ProjectPreStartActual,
 * ProjectID is nullable, and the finish is held as a nullable DateTime plus a separate string.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.ProjectInfo
{
    public class ProjectPreStartMilestone
    {
        #region Properties

        public int ID { get; set; }

        public int? ProjectID { get; set; }

        public string ProjectName { get; set; }

        public int? BaselineNo { get; set; }


        public int PreStartMilestoneID { get; set; }

        public string PreStartMilestoneName { get; set; }

        public DateTime? BaselineFinish { get; set; }


        public string BaselineShamsiFinish { get; set; }

        #endregion Properties
    }
}
