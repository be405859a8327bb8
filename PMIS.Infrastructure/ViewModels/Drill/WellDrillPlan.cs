/*
 * Describes well drilling plans and progress for views. Weekly plan rows sit under a replan GUID,
 * and stored progress rows are keyed by well hole. Grid rows add plan depth, rig and well-type
 * details. The export row is a flat subset of the grid columns, and a container bundles grid rows
 * with report state and a comment. All members are auto-properties with no checks of their own.
 */
using System;
using System.Collections.Generic;

namespace PMIS.Infrastructure.ViewModels.Drill
{
    public partial class WellDrillPlan
    {
        public int ID { get; set; }
       public int WellID { get; set; }
        public string WellName { get; set; }
        public int ReportNO { get; set; }
        public string WeekDate { get; set; }
        public decimal DrilledDepth { get; set; }
        public decimal MaxDrillDepth { get; set; }
        public bool CanEdit { get; set; }
        public bool Display { get; set; }
        public bool HasStartMilestone { get; set; }
    }

    public partial class WellDrillPlanGeneral
    {
        public Guid ProjectReplanGUID { get; set; }
        public List<WellDrillPlan> WellDrillPlans { get; set; }
    }



    public partial class WellDrillProgress
    {
        public int ID { get; set; }
        public Guid GUID { get; set; }
        public int WellHoleID { get; set; }
        public string WellHoleName { get; set; }
        public int ProjectReportID { get; set; }
        public decimal DrilledDepth { get; set; }
        public decimal NTPValue { get; set; }
        public int UserTypeVersion { get; set; }

    }


    public partial class WellDrillProgressForGrid
    {
        public int ID { get; set; }
        public Guid GUID { get; set; }
        public Guid WellGUID { get; set; }
        public string WellName { get; set; }
        /// <summary>
        /// Both depths are nullable here, while DrilledDepth on WellDrillProgress is not, so
        /// copying a grid row into that type needs a default for null.
        /// </summary>
        public decimal? DrilledDepth { get; set; }
        public decimal? PlanDrilledDepth { get; set; }
        public decimal NTPValue { get; set; }

        public int WellTypeID { get; set; }
        public string WellTypeName { get; set; }
        public string RigName { get; set; }
        public int RigID { get; set; }
        /// <summary>
        /// An int?, while Well.MaxDepth is a decimal, so filling it from that value needs an
        /// explicit conversion that drops any fraction.
        /// </summary>
        public int? MaxDepth { get; set; }
    }

    public partial class WellDrillProgressForExport
    {
        public string WellTypeName { get; set; }
        public string WellName { get; set; }
        public string RigName { get; set; }
        public decimal? PlanDrilledDepth { get; set; }
        public decimal? DrilledDepth { get; set; }
        public decimal NTPValue { get; set; }
    }

    public partial class WellDrillProgressGeneral
    {
        public int ViewForUserTypeID { set; get; }
        public Guid UserGUID { set; get; }
        public Guid WeeklyReportGUID { set; get; }
        public bool WeekIsClose { set; get; }
        /// <summary>
        /// Null until assigned.
        /// </summary>
        public List<WellDrillProgressForGrid> WellDrillProgresses { set; get; }
        public string Comment { set; get; }

    }
}
