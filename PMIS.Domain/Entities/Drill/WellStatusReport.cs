/*
 * EF Core entity in drillbase.WellStatusReport: a well's drilling status before, during and after
 * one project report, each an optional link to WellDrillingStauts.
 */
using PMIS.Domain.Entities.DrillBase;
using PMIS.Domain.Entities.ProjectInfo;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.Drill
{
    [Table("WellStatusReport", Schema = "drillbase")]
    public class WellStatusReport
    {
        public int ID { get; set; }
        public Guid GUID { get; set; }
        public int ProjectReportID { get; set; }
        public int WellID { get; set; }
        /// <summary>
        /// By convention each nullable ID pairs with the navigation whose name is the ID's name
        /// without "ID", so three separate foreign keys point at one status table. WellID has no
        /// navigation here.
        /// </summary>
        public int? PreWellDrillingStautsID { get; set; }
        public int? CurrentWellDrillingStautsID { get; set; }
        public int? PostWellDrillingStautsID { get; set; }
        public int UserTypeVersion { get; set; }

        public virtual WellDrillingStauts PreWellDrillingStauts { get; set; }
        public virtual WellDrillingStauts CurrentWellDrillingStauts { get; set; }
        public virtual WellDrillingStauts PostWellDrillingStauts { get; set; }
        public virtual ProjectReport ProjectReport { get; set; }
    }
}
