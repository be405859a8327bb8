/*
 * Reads project report rows from the database context: lists of effective report dates, the weekly
 * report number whose date range covers a given day, a project's reports filtered by generation
 * and approval, and the report linked to a weekly report GUID. The GUID-based list method looks up
 * the project and then delegates to the ID-based one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Infrastructure.ViewModels.ProjectInfo;

namespace PMIS.Domain.Repository.ProjectInfo
{
    public class RepositoryProjectReport : IRepositoryProjectReport
    {
        protected readonly PMISDBContext Context;

        public RepositoryProjectReport(PMISDBContext context)
        {
            Context = context;
        }

        /// <summary>
        /// Distinct and the first ToList run in the database, while wrapping each date and sorting
        /// newest first happen in memory. With ApplayCurrentDate false, only generated reports
        /// count. With true, any report whose EffectiveReportDate is already past also adds its
        /// date.
        /// </summary>
        public List<ProjectReportEffectiveShamsiDate> GetAllEffectiveDate(bool ApplayCurrentDate = false)
        {
            var Result = Context.ProjectReports
                .Where(x=>x.isGenerated == true || (ApplayCurrentDate == true && x.EffectiveReportDate < DateTime.Now))
                .Select(x => x.EffectiveReportShamsiDate)
                .Distinct()
                .ToList()
                .Select(c => new ProjectReportEffectiveShamsiDate { EffectiveShamsiDate = c })
                .OrderByDescending(x => x.EffectiveShamsiDate)
                .ToList();

            return Result;
        }

        public int? GetReportNOForProjectIDDate(int ProjectID, DateTime Date)
        {
            // Both range ends are inclusive, so a Date equal to ReportEndDate still matches. When
            // no range covers Date, FirstOrDefault yields the default value of the selected
            // column.
            return Context.ProjectReports.Where(w => w.ProjectID == ProjectID &&
            Date >= w.ReportStartDate &&
            Date <= w.ReportEndDate)
            .Select(s => s.WeeklyReportID)
            .FirstOrDefault();
        }

        public List<ProjectReport> GetListByProjectGUID(Guid ProjectGUID, bool IgnoreisGenerate = false, bool isConfirm = false)
        {
            // The project is looked up by GUID only to get its ID for the ID-based overload.
            var Project = Context.Projects.Where(x => x.GUID == ProjectGUID).FirstOrDefault();

            return GetListByProjectID(Project.ID, IgnoreisGenerate, isConfirm);
        }

        public List<ProjectReport> GetListByProjectID(int ProjectID, bool IgnoreisGenerate = false, bool isConfirm = false)
        {
            // The two branches differ only in the isGenerated test, so with IgnoreisGenerate true
            // ungenerated reports are returned too. In both branches, isConfirm true keeps only
            // reports whose weekly report has executor or manager approval, and isConfirm false
            // skips that test.
            if (IgnoreisGenerate)
            {
                return Context.ProjectReports
                .Where(x => x.ProjectID == ProjectID && (isConfirm == false || (isConfirm == true &&
                (x.WeeklyReport.ExecutorApproved == true || x.WeeklyReport.ManagerApproved == true)))).ToList();
            }
            else
            {
                return Context.ProjectReports
                    .Where(x => x.ProjectID == ProjectID && x.isGenerated == true && (isConfirm == false || (isConfirm == true &&
                    (x.WeeklyReport.ExecutorApproved == true || x.WeeklyReport.ManagerApproved == true)))).ToList();
            }

        }


        public ProjectReport GetProjectReportByWeeklyReportGUID(Guid WRGUID)
        {
            // Joins WeeklyReportID to the weekly report's ID so the filter can use the weekly
            // report's GUID, and returns null when no report is linked to it.
            return Context.ProjectReports.Join(Context.WeeklyReports,
                                ProjectReport => ProjectReport.WeeklyReportID,
                                WeeklyReport => WeeklyReport.ID,
                                (ProjectReport, WeeklyReport) => new { ProjectReport, WeeklyReport })
                                .Where(h => h.WeeklyReport.GUID == WRGUID)
                                .Select(h => h.ProjectReport).FirstOrDefault();
        }
    }
}
