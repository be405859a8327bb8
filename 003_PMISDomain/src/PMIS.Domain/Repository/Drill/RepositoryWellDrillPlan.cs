using PMIS.Domain.Entities;
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.Athuntication.AthunticationBaseTable;
using PMIS.Domain.Entities.Drill;
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.Drill;
using System.Collections.Generic;
using System.Linq;

namespace PMIS.Domain.Repository.Drill
{
    public class RepositoryWellDrillPlan : IRepositoryWellDrillPlan
    {
        protected readonly PMISDBContext Context;
        public RepositoryWellDrillPlan(PMISDBContext context)
        {
            Context = context;
        }
        public int SaveData(WellDrillPlanGeneral WellDrillPlanGeneral)
        {
            var WellID = WellDrillPlanGeneral.WellDrillPlans.FirstOrDefault().WellID;
            var cWell = Context.Wells.Where(w => w.ID == WellID).FirstOrDefault();
            var cWorkPackage = cWell.WorkPackage;
            var cProject = cWell.WorkPackage.Project;
            var cProjectReplan = Context.ProjectReplans.Where(w => w.GUID == WellDrillPlanGeneral.ProjectReplanGUID).FirstOrDefault();
            if (cProjectReplan.isActive)
                return 1;
            var cWorkPackageBaseline = Context.WorkPackageBaselines.Where(w => w.WorkPackageID == cWorkPackage.ID
                && w.WpBaselineNo == cProjectReplan.WpBaselineNo).FirstOrDefault();
            var allowedReportsNo =
                (from cProjectReport in Context.ProjectReports
                 where cProjectReport.EffectiveReportDate >= cWorkPackageBaseline.WpBaselineStart
                 && cProjectReport.EffectiveReportDate <= cWorkPackageBaseline.WpBaselineFinish
                 select cProjectReport.ReportNO).ToList();

            var minWeekToDisplay = allowedReportsNo.Min();
            var maxWeekToDisplay = allowedReportsNo.Max();

            Context.WellDrillPlans.RemoveRange(cWell.WellDrillPlans.Where(w => w.ProjectReplanID == cProjectReplan.ID));
            Context.WellDrillPlans.AddRange(WellDrillPlanGeneral.WellDrillPlans.Select(s => new Entities.Drill.WellDrillPlan()
            {
                DrilledDepth = s.DrilledDepth,
                ReportNO = s.ReportNO,
                WellID = WellID,
                ProjectReplanID=cProjectReplan.ID,
            }));
            return 2;
        }

    }
}
