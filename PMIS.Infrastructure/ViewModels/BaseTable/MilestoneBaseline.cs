/*
 * Holds one baseline of a project milestone: a GUID, an integer BaselineNo, and the milestone's ID
 * and name. The finish appears twice, as a nullable DateTime and as a separate string.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.BaseTable
{
    public class MilestoneBaseline
    {
        public int ID { get; set; }
        public Guid MilestoneBaselineGuid { get; set; }
        public int BaselineNo { get; set; }
        public int ProjectMilestoneID { get; set; }
        public string ProjectMilestoneName { get; set; }
        public DateTime? BaselineFinish { get; set; }
        public string BaselineShamsiFinish { get; set; }
    }
}
