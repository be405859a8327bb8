/*
 * Computes actual progress and schedule delay for one report period and stores them as
 * ProjectPeriodActualProgress rows at three levels: per work package, per work package type, and
 * for the whole project. Each public entry point loads the report and picks the highest baseline
 * number among the project's active replans. It then gathers three inputs: baseline work packages
 * with prices, weekly plan percents up to the report week, and actual percents from the period's
 * weekly report. Old rows for the same project, report, WBS flag and user-type version are removed
 * and new ones added, and both are saved by one SaveChanges call.
 */
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using PMIS.Infrastructure;
using PMIS.Infrastructure.ViewModels.DataWarehouse;
using PMIS.Domain.Entities.ProjectInfo;

namespace PMIS.Domain.Repository.DataWarehouse
{
    public class RepositoryProjectPeriodActualProgress: IRepositoryProjectPeriodActualProgress
    {

  
        protected readonly PMISDBContext Context;

        public RepositoryProjectPeriodActualProgress(PMISDBContext context)
        {
            Context = context;
            
        }

        /// <summary>
        /// محاسبه درصد پیشرفت واقعی و تاخیر زمانی هر بسته کاری در دوره گزارش
        /// </summary>
        public string CalcTimeBehindLevel3(int ProjectReportID, bool IsWbs, int UserTypeVersion)
        {
            var _ProjectReport = Context.ProjectReports.Where(x => x.ID == ProjectReportID).FirstOrDefault();
            if (_ProjectReport == null) return "دوره گزارش یافت نشد";
            // The cast to int? makes Max return null instead of throwing when the project has no
            // active replan, and the next check turns that null into an error message.
            int? WpBaselineNo = Context.ProjectReplans.Where(x => x.ProjectID == _ProjectReport.ProjectID && x.isActive == true).Max(x => (int?)x.WpBaselineNo);
            if (WpBaselineNo == null) return "برنامه فعالی برای پروژه یافت نشد";

            var _WorkPackages = GetWorkPackages(_ProjectReport.ProjectID, IsWbs, WpBaselineNo.Value);
            var _Plans = GetWorkPackagePlans(_WorkPackages.Select(s => s.ID).ToList(), WpBaselineNo.Value, _ProjectReport.ReportNO);
            var _Actuals = GetWorkPackageActuals(_ProjectReport, UserTypeVersion);

            // Only package-level rows (WorkPackageID set) are removed, so the type and project
            // rows written by the other two levels survive this run.
            Context.ProjectPeriodActualProgress.RemoveRange(Context.ProjectPeriodActualProgress.Where(x => x.ProjectID == _ProjectReport.ProjectID
                && x.ReportNo == _ProjectReport.ReportNO
                && x.isWBS == IsWbs
                && x.UserTypeVersion == UserTypeVersion
                && x.WorkPackageID != null));
            // Packages with no recorded actual get no row, so after this run they have no
            // package-level row for the period.
            foreach (var _WorkPackage in _WorkPackages.Where(w => _Actuals.ContainsKey(w.ID)))
            {
                // Each package's own plan is reshaped into the type-level plan class with a null
                // type, so that one CalcTimeBehind serves all three levels.
                Context.ProjectPeriodActualProgress.Add(new Entities.DataWarehouse.ProjectPeriodActualProgress()
                {
                    ProjectID = _ProjectReport.ProjectID,
                    WorkPackageTypeID = null,
                    WorkPackageID = _WorkPackage.ID,
                    ReportNo = _ProjectReport.ReportNO,
                    ActualPercent = _Actuals[_WorkPackage.ID],
                    TimeBehind = CalcTimeBehind(_Actuals[_WorkPackage.ID], _ProjectReport.ReportNO,
                        _Plans.Where(w => w.WorkPackageID == _WorkPackage.ID).Select(s => new TempWorkPackageTypeWeeklyPlanProgress() { WorkPackageTypeID = null, PlanPercentComplete = s.PlanPercentComplete, WeekNo = s.WeekNo }).ToList()),
                    isWBS = IsWbs,
                    UserTypeVersion = UserTypeVersion,
                    wpBaselineNo = WpBaselineNo
                });
            }
            Context.SaveChanges();
            // Success is signalled by the literal OK, which callers can tell apart from the error
            // message strings above.
            return "OK";
        }

        /// <summary>
        /// محاسبه درصد پیشرفت واقعی و تاخیر زمانی هر نوع بسته کاری در دوره گزارش
        /// </summary>
        public string CalcTimeBehindLevel2(int ProjectReportID, bool IsWbs, int UserTypeVersion)
        {
            // Passing true makes each work package type its own group.
            return CalcTimeBehindByWorkPackageType(ProjectReportID, IsWbs, UserTypeVersion, true);
        }

        /// <summary>
        /// محاسبه درصد پیشرفت واقعی و تاخیر زمانی کل پروژه در دوره گزارش
        /// </summary>
        public string CalcTimeBehindLevel1(int ProjectReportID, bool IsWbs, int UserTypeVersion)
        {
            // Passing false puts every package into one group keyed by null, which yields a single
            // project-wide row.
            return CalcTimeBehindByWorkPackageType(ProjectReportID, IsWbs, UserTypeVersion, false);
        }

        //سطح 2 به تفکیک نوع بسته کاری و سطح 1 برای کل پروژه، وزن دهی با مبلغ بسته کاری مانند محاسبات برنامه
        private string CalcTimeBehindByWorkPackageType(int ProjectReportID, bool IsWbs, int UserTypeVersion, bool ByWorkPackageType)
        {
            var _ProjectReport = Context.ProjectReports.Where(x => x.ID == ProjectReportID).FirstOrDefault();
            if (_ProjectReport == null) return "دوره گزارش یافت نشد";
            int? WpBaselineNo = Context.ProjectReplans.Where(x => x.ProjectID == _ProjectReport.ProjectID && x.isActive == true).Max(x => (int?)x.WpBaselineNo);
            if (WpBaselineNo == null) return "برنامه فعالی برای پروژه یافت نشد";

            var _WorkPackages = GetWorkPackages(_ProjectReport.ProjectID, IsWbs, WpBaselineNo.Value);
            var _Plans = GetWorkPackagePlans(_WorkPackages.Select(s => s.ID).ToList(), WpBaselineNo.Value, _ProjectReport.ReportNO);
            var _Actuals = GetWorkPackageActuals(_ProjectReport, UserTypeVersion);

            // The last condition keeps the levels apart: level 2 clears rows that have a type,
            // level 1 clears the type-less project row, and neither touches package rows.
            Context.ProjectPeriodActualProgress.RemoveRange(Context.ProjectPeriodActualProgress.Where(x => x.ProjectID == _ProjectReport.ProjectID
                && x.ReportNo == _ProjectReport.ReportNO
                && x.isWBS == IsWbs
                && x.UserTypeVersion == UserTypeVersion
                && x.WorkPackageID == null
                && (ByWorkPackageType ? x.WorkPackageTypeID != null : x.WorkPackageTypeID == null)));
            // With no actuals at all, the old rows are still removed, but none are added.
            if (_Actuals.Count > 0)
            {
                foreach (var _Group in _WorkPackages.GroupBy(g => ByWorkPackageType ? g.WorkPackageTypeID : null))
                {
                    decimal SumPrice = _Group.Sum(s => s.WpPrice);
                    // Packages without an actual count as 0 but keep their price in the divisor.
                    // Example: prices 100 and 300 with actuals 40 and 80 give (40*100 + 80*300) /
                    // 400 = 70. If the second package had no actual, the result would be 4000 /
                    // 400 = 10. A zero total price gives 0 instead of dividing by zero.
                    decimal ActualPercent = SumPrice == 0 ? 0 : _Group.Sum(s => (_Actuals.ContainsKey(s.ID) ? _Actuals[s.ID] : 0) * s.WpPrice) / SumPrice;
                    // Builds the group's plan curve week by week, weighting each package's plan
                    // percent by its price. Because of the join, a package with no plan row in a
                    // given week drops out of both that week's numerator and its divisor.
                    var _GroupPlans = (from Plan in _Plans
                                       join WorkPackage in _Group on Plan.WorkPackageID equals WorkPackage.ID
                                       group new { Plan, WorkPackage } by Plan.WeekNo into g
                                       select new TempWorkPackageTypeWeeklyPlanProgress()
                                       {
                                           WorkPackageTypeID = _Group.Key,
                                           WeekNo = g.Key,
                                           PlanPercentComplete = g.Sum(s => s.WorkPackage.WpPrice) == 0 ? 0 : g.Sum(s => s.Plan.PlanPercentComplete * s.WorkPackage.WpPrice) / g.Sum(s => s.WorkPackage.WpPrice)
                                       }).ToList();
                    Context.ProjectPeriodActualProgress.Add(new Entities.DataWarehouse.ProjectPeriodActualProgress()
                    {
                        ProjectID = _ProjectReport.ProjectID,
                        WorkPackageTypeID = _Group.Key,
                        WorkPackageID = null,
                        ReportNo = _ProjectReport.ReportNO,
                        ActualPercent = ActualPercent,
                        TimeBehind = CalcTimeBehind(ActualPercent, _ProjectReport.ReportNO, _GroupPlans),
                        isWBS = IsWbs,
                        UserTypeVersion = UserTypeVersion,
                        wpBaselineNo = WpBaselineNo
                    });
                }
            }
            Context.SaveChanges();
            return "OK";
        }

        //بسته های کاری سطح (به جز بسته کل پروژه) که در برنامه فعال خط مبنا دارند
        private List<(int ID, int? WorkPackageTypeID, decimal WpPrice)> GetWorkPackages(int ProjectID, bool IsWbs, int WpBaselineNo)
        {
            // The query projects to an anonymous type and converts to tuples only after ToList,
            // because C# expression trees cannot contain tuple literals. Each joined baseline row
            // with this baseline number gives one entry.
            return (from WorkPackage in Context.WorkPackages
                    join WorkPackageBaseline in Context.WorkPackageBaselines on WorkPackage.ID equals WorkPackageBaseline.WorkPackageID
                    where WorkPackage.ProjectID == ProjectID
                    && WorkPackage.WorkPackageNo != "--"
                    && WorkPackage.WorkPackageType.IsWbs == IsWbs
                    && WorkPackageBaseline.WpBaselineNo == WpBaselineNo
                    select new { WorkPackage.ID, WorkPackage.WorkPackageTypeID, WorkPackageBaseline.WpPrice })
                    .ToList()
                    .Select(s => (s.ID, s.WorkPackageTypeID, s.WpPrice))
                    .ToList();
        }

        //برنامه هفتگی بسته های کاری تا دوره گزارش
        private List<TempWorkPackageWeeklyPlanProgress> GetWorkPackagePlans(List<int> WorkPackageIDs, int WpBaselineNo, int ReportNo)
        {
            // The ID list becomes a Contains filter on the database side. Weeks without a number
            // are dropped, a missing plan percent counts as 0, and only weeks up to the report
            // number are kept.
            return (from WorkPackageWeeklyPlanProgress in Context.WorkPackageWeeklyPlanProgress
                    join WorkPackageBaseline in Context.WorkPackageBaselines on WorkPackageWeeklyPlanProgress.WorkPackageBaselineID equals WorkPackageBaseline.ID
                    where WorkPackageIDs.Contains(WorkPackageBaseline.WorkPackageID)
                    && WorkPackageBaseline.WpBaselineNo == WpBaselineNo
                    && WorkPackageWeeklyPlanProgress.WeekNo != null
                    && WorkPackageWeeklyPlanProgress.WeekNo <= ReportNo
                    select new TempWorkPackageWeeklyPlanProgress()
                    {
                        WorkPackageID = WorkPackageBaseline.WorkPackageID,
                        PlanPercentComplete = WorkPackageWeeklyPlanProgress.PlanPercentComplete ?? 0,
                        WeekNo = WorkPackageWeeklyPlanProgress.WeekNo.Value
                    }).ToList();
        }

        //درصد پیشرفت واقعی ثبت شده بسته های کاری در گزارش هفتگی دوره برای ورژن گروه کاربری
        private Dictionary<int, decimal> GetWorkPackageActuals(ProjectReport ProjectReport, int UserTypeVersion)
        {
            // With no linked weekly report the dictionary is empty, so no level adds any row for
            // this period.
            if (ProjectReport.WeeklyReport == null) return new Dictionary<int, decimal>();
            // Rows are filtered to the requested version. When a package has several rows, only
            // the first in enumeration order is used, and a missing actual percent becomes 0.
            return ProjectReport.WeeklyReport.WR_WorkPackages
                .Where(w => w.WrWpVersion == UserTypeVersion && w.WorkPackageID != null)
                .GroupBy(g => g.WorkPackageID.Value)
                .ToDictionary(g => g.Key, g => g.First().ActualPercentComplete ?? 0);
        }

        //تعداد دوره هایی که پیشرفت واقعی از برنامه عقب است: دوره جاری منهای آخرین دوره ای که برنامه آن از پیشرفت واقعی بیشتر نبوده است
        private int CalcTimeBehind(decimal ActualPercent, int ReportNo, List<TempWorkPackageTypeWeeklyPlanProgress> Plans)
        {
            // If the plan has no entry for the report week, FirstOrDefault yields 0, and any
            // non-negative actual then counts as on time.
            decimal PlanPercent = Plans.Where(w => w.WeekNo == ReportNo).Select(s => s.PlanPercentComplete).FirstOrDefault();
            if (ActualPercent >= PlanPercent) return 0;
            // Example: report 5, plans of 10, 20, 30, 40 and 50 for weeks 1 to 5, and an actual of
            // 25. Week 5 plans 50, so the code looks for earlier weeks planning at most 25, finds
            // weeks 1 and 2, and returns 5 - 2 = 3. If no earlier week qualifies,
            // DefaultIfEmpty(0) makes the result the report number itself.
            int EarnedWeekNo = Plans.Where(w => w.WeekNo < ReportNo && w.PlanPercentComplete <= ActualPercent).Select(s => s.WeekNo).DefaultIfEmpty(0).Max();
            return ReportNo - EarnedWeekNo;
        }

    }

    /// <summary>
    /// Holds the plan percent of one work package in one week, as read from the baseline.
    /// </summary>
    internal class TempWorkPackageWeeklyPlanProgress
    {
        public int WorkPackageID { get; set; }

        public decimal PlanPercentComplete { get; set; }

        public int WeekNo { get; set; }
    }

    /// <summary>
    /// Holds the plan percent for a type group, for the whole project, or (with a null type) for a
    /// single package; this is the shape that CalcTimeBehind reads.
    /// </summary>
    internal class TempWorkPackageTypeWeeklyPlanProgress
    {
        public int? WorkPackageTypeID { get; set; }

        public decimal PlanPercentComplete { get; set; }

        public int WeekNo { get; set; }
    }


}
