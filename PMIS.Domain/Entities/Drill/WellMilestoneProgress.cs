/*
 * EF Core entity in drillbase.WellMilestoneProgress: a finish reported for a well milestone in a
 * project report, as a DateTime and as a Shamsi string. It also holds an evidence file's path and
 * name, a forecast flag and a UserTypeVersion number.
 */
using PMIS.Domain.Entities.DrillBase;
using PMIS.Domain.Entities.ProjectInfo;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.Drill
{
    [Table("WellMilestoneProgress", Schema = "drillbase")]
    public class WellMilestoneProgress
    {
        public int ID { get; set; }
        public Guid GUID { get; set; }
        public int WellMilestoneID { get; set; }
        public int ProjectReportID { get; set; }
        public DateTime? Finish { get; set; }
        public string ShamsiFinish { get; set; }
        public string EvidencePath { get; set; }
        public string EvidenceFileName { get; set; }
        public bool isForecast { get; set; }
        public int UserTypeVersion { get; set; }

        public virtual WellMilestone WellMilestone { get; set; }
        public virtual ProjectReport ProjectReport { get; set; }
    }
}
