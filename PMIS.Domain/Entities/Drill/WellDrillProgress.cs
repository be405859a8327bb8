/*
 * EF Core entity in drillbase.WellDrillProgress: the depth drilled and an NTP value reported for a
 * well in one project report. It carries a GUID, by which rows can be updated, and a
 * UserTypeVersion number.
 */
using PMIS.Domain.Entities.DrillBase;
using PMIS.Domain.Entities.ProjectInfo;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.Drill
{
    [Table("WellDrillProgress", Schema = "drillbase")]
    public class WellDrillProgress
    {
        public int ID { get; set; }
        public Guid GUID { get; set; }
        public int WellID { get; set; }
        public int ProjectReportID { get; set; }
        public decimal DrilledDepth { get; set; }
        public decimal NTPValue { get; set; }
        public int UserTypeVersion { get; set; }

        public virtual Well Well { get; set; }
        public virtual ProjectReport ProjectReport { get; set; }
    }
}
