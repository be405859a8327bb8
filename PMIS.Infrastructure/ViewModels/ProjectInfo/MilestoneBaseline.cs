/*
 * One baseline finish for a project milestone. BaselineNo and BaselineFinish are nullable, and the
 * string finish is stored separately rather than derived from the DateTime.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.ProjectInfo
{
    public class MilestoneBaseline
    {
        #region Properties

        public int ID { get; set; }

        public Guid ProjectMilestoneGUID { get; set; }

        public int? BaselineNo { get; set; }

        public DateTime? BaselineFinish { get; set; }

        public string BaselineShamsiFinish { get; set; }

        #endregion Properties
    }
}
