/*
 * Rebuilds the plan curve in dwh.ProjectPeriodPlanProgress by running raw T-SQL through
 * SQLCommandHelper over the context's own connection string. Level 1 writes project-wide rows with
 * a NULL work package type, and level 2 writes one row per type and week. Both check that the
 * project exists and has at least one report, take the highest active replan baseline, delete
 * matching rows, and then insert price-weighted weekly plan percents. CommandStr and TsqlQuery are
 * fields that each call replaces before use.
 */
using Microsoft.EntityFrameworkCore;
using PMIS.Infrastructure;
using PMIS.Infrastructure.ViewModels.DataWarehouse;
using PMIS.Infrastructure.ViewModels.ProjectInfo;
using System;
using System.Linq;
using System.Data.SqlClient;

namespace PMIS.Domain.Repository.DataWarehouse
{
    public class RepositoryProjectPeriodPlanProgress: IRepositoryProjectPeriodPlanProgress
    {

        protected readonly PMISDBContext Context;
        private readonly string _ConnectionString;
        private readonly SQLCommandHelper _SQLCommandHelper;

        private string CommandStr;
        private QueryBuilder TsqlQuery;

        public RepositoryProjectPeriodPlanProgress(PMISDBContext context)
        {
            Context = context;
            // The connection string is read once here and reused for every command the helper
            // runs.
            _ConnectionString = Context.Database.GetDbConnection().ConnectionString;
            _SQLCommandHelper = new SQLCommandHelper(_ConnectionString);
        }
        public string InitializationTimeBehindLevel1(Guid ProjectGUID, bool IsWbs, bool ReBuildAllPeriod)
        {


            var _Project = Context.Projects.Where(x => x.GUID == ProjectGUID).FirstOrDefault();
            if (_Project == null) return "پروژه یافت نشد";
            // A project with no report rows at all is refused before any SQL runs.
            if (Context.ProjectReports.Where(x => x.ProjectID == _Project.ID).FirstOrDefault() == null) return "محاسبات پروژه انجام نشده است";
            TsqlQuery = new QueryBuilder();


            // @MaxReportNO is the last generated report. When ReBuildAllPeriod is true, both the
            // delete and the insert are limited to periods after it, so earlier periods keep their
            // stored rows. Otherwise every period of the baseline is deleted and rebuilt. The
            // INSERT names no columns, so the six selected values must match the table's column
            // order. Example: two packages priced 100 and 300 that plan 50 and 10 in a week store
            // (5000 + 3000) / 400 = 20.
            CommandStr = @"

declare @MaxReportNO int=0
declare @NewWPBaseLine int=0
select @NewWPBaseLine=max(wpbaselineno) from prj.ProjectReplan where projectid=@ProjectID  and isActive=1;
select @MaxReportNO= max(reportno) from prj.ProjectReport where projectid=@ProjectID and isGenerated=1;

DELETE FROM dwh.ProjectPeriodPlanProgress
WHERE ProjectID = @ProjectID
      AND IsWbs = @isWBS
      and wpBaselineNo=@NewWPBaseLine 
      AND WorkPackageTypeID IS NULL" + (ReBuildAllPeriod ? " AND ReportNo>@MaxReportNO;" : ";") + @"INSERT INTO dwh.ProjectPeriodPlanProgress
       SELECT @ProjectID AS ProjectID, 
              NULL WorkPackageTypeID, 
              WorkPackageWeeklyPlanProgress.WeekNo AS WeekNo, 
              SUM(WorkPackageWeeklyPlanProgress.PlanPercentComplete * WpPrice) / SUM(wpprice) AS PlanPercent, 
              WorkPackageType.IsWbs,
              @NewWPBaseLine 
       FROM WorkPackage
            INNER JOIN WorkPackageType ON WorkPackage.WorkPackageTypeID = WorkPackageType.WorkPackageTypeID
            INNER JOIN WorkPackageBaseline ON WorkPackage.WorkPackageID = WorkPackageBaseline.WorkPackageID
            INNER JOIN WorkPackageWeeklyPlanProgress ON WorkPackageBaseline.WPBalineID = WorkPackageWeeklyPlanProgress.WpBaselineID
       WHERE(WorkPackage.WorkPackageNo <> N'--')
            AND ProjectID = @ProjectID
            AND WpBaselineNo = @NewWPBaseLine
            AND WorkPackageType.IsWbs = @isWBS" + (ReBuildAllPeriod ? " AND WorkPackageWeeklyPlanProgress.WeekNo>@MaxReportNO " : " ") + @"GROUP BY WeekNo, 
                WorkPackageType.IsWbs
       ORDER BY 1, 
                5, 
                2, 
                3;

                         ";
            // Only ProjectID and isWBS are passed in; the baseline and report limits are computed
            // inside the batch itself.
            TsqlQuery.AddParameter("ProjectID", _Project.ID);
            TsqlQuery.AddParameter("isWBS", IsWbs);
            TsqlQuery.QueryStr = CommandStr;
            _SQLCommandHelper.ExecuteQuery(TsqlQuery);

            return "OK";
        }
        public string InitializationTimeBehindLevel2(Guid ProjectGUID, bool IsWbs, bool ReBuildAllPeriod)
        {

            var _Project = Context.Projects.Where(x => x.GUID == ProjectGUID).FirstOrDefault();
            if (_Project == null) return "پروژه یافت نشد";
            if (Context.ProjectReports.Where(x => x.ProjectID == _Project.ID).FirstOrDefault() == null) return "محاسبات پروژه انجام نشده است";
            TsqlQuery = new QueryBuilder();


            // This is the same batch as level 1, except that the delete targets rows that have a
            // type, and the insert also groups by WorkPackage.WorkPackageTypeID, giving one row
            // per type and week.
            CommandStr = @"

declare @MaxReportNO int=0
declare @NewWPBaseLine int=0
select @NewWPBaseLine=max(wpbaselineno) from prj.ProjectReplan where projectid=@ProjectID  and isActive=1;
select @MaxReportNO= max(reportno) from prj.ProjectReport where projectid=@ProjectID and isGenerated=1;

DELETE FROM dwh.ProjectPeriodPlanProgress
WHERE ProjectID = @ProjectID
      AND IsWbs = @isWBS
      and wpBaselineNo=@NewWPBaseLine 
      AND WorkPackageTypeID IS not NULL " + (ReBuildAllPeriod ? "AND ReportNo>@MaxReportNO; " : " ") + @" INSERT INTO dwh.ProjectPeriodPlanProgress
       SELECT @ProjectID AS ProjectID, 
              WorkPackage.WorkPackageTypeID, 
              WorkPackageWeeklyPlanProgress.WeekNo AS WeekNo, 
              SUM(WorkPackageWeeklyPlanProgress.PlanPercentComplete * WpPrice) / SUM(wpprice) AS PlanPercent, 
              WorkPackageType.IsWbs,
              @NewWPBaseLine
       FROM WorkPackage
            INNER JOIN WorkPackageType ON WorkPackage.WorkPackageTypeID = WorkPackageType.WorkPackageTypeID
            INNER JOIN WorkPackageBaseline ON WorkPackage.WorkPackageID = WorkPackageBaseline.WorkPackageID
            INNER JOIN WorkPackageWeeklyPlanProgress ON WorkPackageBaseline.WPBalineID = WorkPackageWeeklyPlanProgress.WpBaselineID
       WHERE(WorkPackage.WorkPackageNo <> N'--')
            AND ProjectID = @ProjectID
            AND WpBaselineNo =@NewWPBaseLine
            AND WorkPackageType.IsWbs = @isWBS" + (ReBuildAllPeriod ? " AND WorkPackageWeeklyPlanProgress.WeekNo>@MaxReportNO " : " ") + @"GROUP BY WeekNo, 
                WorkPackage.WorkPackageTypeID, 
                WorkPackageType.IsWbs
       ORDER BY 1, 
                5, 
                2, 
                3;
";
            TsqlQuery.AddParameter("ProjectID", _Project.ID);
            TsqlQuery.AddParameter("isWBS", IsWbs);
            TsqlQuery.QueryStr = CommandStr;
            _SQLCommandHelper.ExecuteQuery(TsqlQuery);
            return "OK";
        }
    }


}
