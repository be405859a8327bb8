/*
 * Fills WellDrillingProgess with the planned drilling depth per well and report period for a
 * project's latest active replan, copying well, reservoir and rig details into each row. A WellID
 * of 0 selects every well whose work package belongs to the project; any other value restricts the
 * work to that well. Existing plan rows for the selected wells are removed, and the new ones are
 * added in the same SaveChanges call.
 */
using Microsoft.EntityFrameworkCore;
using PMIS.Domain.Entities.Drill;
using PMIS.Domain.Entities.DrillBase;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Infrastructure;
using PMIS.Infrastructure.ViewModels.DataWarehouse;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PMIS.Domain.Repository.DataWarehouse
{
    public class RepositoryWellDrillingProgess : IRepositoryWellDrillingProgess
    {

        protected readonly PMISDBContext Context;
        public RepositoryWellDrillingProgess(PMISDBContext context)
        {
            Context = context;
        }

        public string MakeWellDrillingPlanProgress(Guid ProjectGUID, int WellID)
        {
            var _Project = Context.Projects.Where(x => x.GUID == ProjectGUID).FirstOrDefault();
            if (_Project == null) return "پروژه یافت نشد";
            // Ordering by WpBaselineNo descending picks the newest active replan, and its ID then
            // selects the drill plans.
            var _ProjectReplan = Context.ProjectReplans.Where(x => x.ProjectID == _Project.ID && x.isActive).OrderByDescending(o => o.WpBaselineNo).FirstOrDefault();
            if (_ProjectReplan == null) return "برنامه فعالی برای پروژه وجود ندارد";

            // Wells are loaded into memory here, and their reservoirs, type and rig are read later
            // through navigation properties, with null checks on type and rig.
            var _Wells = Context.Wells.Where(x => x.WorkPackage.ProjectID == _Project.ID && (WellID == 0 || x.ID == WellID)).ToList();
            var _WellIDs = _Wells.Select(s => s.ID).ToList();
            var _ProjectReports = Context.ProjectReports.Where(x => x.ProjectID == _Project.ID).ToList();
            var _WellDrillPlans = Context.WellDrillPlans.Where(x => x.ProjectReplanID == _ProjectReplan.ID && _WellIDs.Contains(x.WellID)).ToList();

            //plan rows carry UserTypeVersion -1, as in the plan part of RepositoryProject.GetProjectPercent
            Context.WellDrillingProgess.RemoveRange(Context.WellDrillingProgess.Where(x => x.ProjectID == _Project.ID
                && _WellIDs.Contains(x.WellID) && x.UserTypeVersion == -1).ToList());

            var _WellDrillingProgesses = new List<Entities.DataWarehouse.WellDrillingProgess>();
            foreach (var _Well in _Wells)
            {
                // This is the name of the first target reservoir, or null when the well has no
                // reservoir marked as target.
                var _ReservoirName = _Well.WellReservoirs.Where(x => x.isTarget).Select(s => s.Reservoir.Name).FirstOrDefault();
                // The counter restarts for each well and advances only for rows that are actually
                // added.
                int _PlanWellPeriodNumber = 0;
                foreach (var _WellDrillPlan in _WellDrillPlans.Where(x => x.WellID == _Well.ID).OrderBy(o => o.ReportNO))
                {
                    // Plans whose report number has no ProjectReport are skipped without advancing
                    // the counter. Example: plans for reports 3, 4 and 6 with no report 4 produce
                    // period numbers 1 and 2 for reports 3 and 6.
                    var _ProjectReport = _ProjectReports.Where(x => x.ReportNO == _WellDrillPlan.ReportNO).FirstOrDefault();
                    if (_ProjectReport == null)
                        continue;
                    _WellDrillingProgesses.Add(new Entities.DataWarehouse.WellDrillingProgess()
                    {
                        ProjectID = _Project.ID,
                        ProjectReplanID = _ProjectReplan.ID,
                        ProjectReportID = _ProjectReport.ID,
                        WorkPackageID = _Well.WorkPackageID,
                        WellID = _Well.ID,
                        WellName = _Well.Name,
                        WellTypeID = _Well.WellTypeID,
                        WellTypeName = _Well.WellType == null ? null : _Well.WellType.Name,
                        WellLocation = _Well.WellLocation,
                        ReservoirName = _ReservoirName,
                        RigTypeName = _Well.Rig == null || _Well.Rig.RigType == null ? null : _Well.Rig.RigType.Name,
                        RigOwenerName = _Well.Rig == null || _Well.Rig.RigOwner == null ? null : _Well.Rig.RigOwner.Name,
                        RigHorsePower = _Well.Rig == null ? null : _Well.Rig.HorsePower,
                        ProjectReportNO = _ProjectReport.ReportNO,
                        PlanWellPeriodNumber = ++_PlanWellPeriodNumber,
                        PlanDepth = _WellDrillPlan.DrilledDepth,
                        UserTypeVersion = -1
                    });
                }
            }
            Context.WellDrillingProgess.AddRange(_WellDrillingProgesses);
            Context.SaveChanges();
            // Success returns an empty string, unlike the error messages above.
            return "";
        }

        public string InsertWellDrillingActualProgress(Guid ProjectGUID,int ProjectReportID,Guid UserGUID)
        {
            return "";
        }
    }

    public class TempDrillActual
    {
        public int ID { get; set; }
        public int WellID { get; set; }
        public int ReportNO { get; set; }
        public int ProjectReportID { get; set; }
        public decimal DrilledDepth { get; set; }
        public decimal NTPValue { get; set; }
        public int UserTypeVersion { get; set; }
    }
}
