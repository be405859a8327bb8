using System;
using System.Collections.Generic;
using System.Linq;
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.CommonTable;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Domain.Entities.WeeklyReport;
using PMIS.Domain.IRepository.WeeklyReport;
using PMIS.Infrastructure;


namespace PMIS.Domain.Repository.WeeklyReport
{
    public class RepositoryWeeklyReport : IRepositoryWeeklyReport
    {
        protected readonly PMISDBContext Context;

        public RepositoryWeeklyReport(PMISDBContext context)
        {
            Context = context;
        }

        public Entities.WeeklyReport.WeeklyReport GetByGUID(Guid GUID)
        {
            return Context.WeeklyReports.Where(w => w.GUID == GUID).FirstOrDefault();
        }

        public Entities.WeeklyReport.WeeklyReport GetByProjectGUIDWeekNO(Guid ProjectGUID, int WeekNO)
        {
            return Context.WeeklyReports
                .Join(Context.Projects, WeeklyReport=>WeeklyReport.ProjectID,Project=> Project.ID, (WeeklyReport,Project)=>new {WeeklyReport , Project})
                .Where(h=> h.Project.GUID == ProjectGUID && h.WeeklyReport.WeekNo == WeekNO)
                .Select(h=> h.WeeklyReport)
                .FirstOrDefault();
        }

        public Entities.WeeklyReport.WeeklyReport GetLastReport(Guid ProjectGUID)
        {
            return Context.WeeklyReports
                .Join(Context.Projects, WeeklyReport => WeeklyReport.ProjectID, Project => Project.ID, (WeeklyReport, Project) => new { WeeklyReport, Project })
                .Where(h => h.Project.GUID == ProjectGUID)
                .Select(h => h.WeeklyReport)
                .OrderByDescending(o => o.WeekNo)
                .FirstOrDefault();
        }

        public List<PMIS.Infrastructure.ViewModels.WeeklyReport.WeeklyReport> GetAllByProjectGUID( Guid ProjectGUID)
        {
            return Context.WeeklyReports
                .Join(Context.Projects, WeeklyReport => WeeklyReport.ProjectID, Project => Project.ID, (WeeklyReport, Project) => new { WeeklyReport, Project })
                .Where(h => h.Project.GUID == ProjectGUID)
                .Select(h => new Infrastructure.ViewModels.WeeklyReport.WeeklyReport()
                {
                   GUID = h.WeeklyReport.GUID
                })
                .ToList();
        }

        public IQueryable<PMIS.Infrastructure.ViewModels.WeeklyReport.WeeklyReportForGrid> GetAllNotExistByProjectGUIDForGrid(Guid ProjectGUID)
        {
            var Today = DateTime.Now;
            return Context.ProjectReports
                .Join(Context.Projects, ProjectReport => ProjectReport.ProjectID, Project => Project.ID, (ProjectReport, Project) => new { ProjectReport, Project })
                .Where(h => h.Project.GUID == ProjectGUID && (( h.ProjectReport.ReportStartDate <= Today && Today <= h.ProjectReport.ReportEndDate) || Today >= h.ProjectReport.ReportEndDate) && !h.ProjectReport.isGenerated)
                .Select(h => new PMIS.Infrastructure.ViewModels.WeeklyReport.WeeklyReportForGrid()
                {
                     GUID = Guid.Empty
                    ,WeekNo = h.ProjectReport.ReportNO
                    ,WeeklyReportNo = h.Project.ProjectCode + "-WR-" + h.ProjectReport.ReportNO.ToString().PadLeft(3,'0')
                    ,ReportShamsiDate = ""
                    ,CreateDate = ""
                    ,WBSActualProgressPercent = 0
                    ,WBSPlanProgressPercent = 0
                    ,WPActualProgressPercent = 0
                    ,WPPlanProgressPercent = 0
                    ,ReportExist = false
                    ,ReportStartShamsiDate = h.ProjectReport.ReportStartShamsiDate
                    ,ReportEndShamsiDate = h.ProjectReport.ReportEndShamsiDate
                    ,ApprovedShamsiDate = ""
                })
                .OrderByDescending(o=>o.WeekNo);
        }

        public bool RemoveAllWeeklyReportFile(int WeeklyReportID, int Version)
        {
            var FilePath = Context.WeeklyFiles.Where(w => w.WeeklyReportID == WeeklyReportID && w.FileVersion==Version).Select(s => s.FilePath).FirstOrDefault();
            Context.WeeklyFiles.RemoveRange(Context.WeeklyFiles.Where(w => w.WeeklyReportID == WeeklyReportID && w.FileVersion == Version));
            Context.SaveChanges();

            if(FilePath != null && FilePath.Length > 0)
            {
                System.IO.File.Delete(FilePath);
            }
            return true;
        }

        public PMIS.Infrastructure.ViewModels.WeeklyReport.TimeToEnd GetTimeToEnd(Guid WeeklyReportGUID, Guid UserGUID)
        {
            var Result = new PMIS.Infrastructure.ViewModels.WeeklyReport.TimeToEnd();
            DateTime Time = DateTime.Now;
            var _WeeklyReport = Context.WeeklyReports.Where(w => w.GUID == WeeklyReportGUID).FirstOrDefault();
            var _User = Context.Users.Where(w => w.GUID == UserGUID).FirstOrDefault();

            if (_User.UserTypeID == 1)
            {
                Result.DayToStart = 0;
                Result.MinToStart = 0;

                Result.DayToEnd = 1;
                Result.MinToEnd = 0;
                return Result;
            }

            var _Project = _WeeklyReport.Project;
            var _ProjectReport = _WeeklyReport.ProjectReports.FirstOrDefault();

            var _Schedule = Context.ProjectUserTypeSchedules.Where(w => w.ProjectID == _WeeklyReport.ProjectID && w.ReportPeriodTypeID == _Project.ReportPeriodTypeID && w.UserTypeID == _User.UserTypeID)
                .Select(s => new
                {
                    s.UserTypeID,
                    StartDay = _ProjectReport.ReportStartDate.AddDays((double)s.StartDay).Add(s.StartTime),
                    EndDay = _ProjectReport.ReportStartDate.AddDays((double)s.EndDay).Add(s.EndTime),
                    s.FinalApproved,
                    s.FlowLevel,
                    Version = s.UserType.Version
                })
                .FirstOrDefault();

            if(_Schedule == null)
            {
                Result.DayToStart = 0;
                Result.MinToStart = 0;
                return Result;
            }
            if(_Schedule.StartDay > Time)
            {
                var TotalMin = _Schedule.StartDay.Subtract(Time).TotalMinutes;
                Result.DayToStart = MyType.CInt(TotalMin / 60 / 24);
                Result.MinToStart = (MyType.CInt(TotalMin) - MyType.CInt(Result.DayToStart * 60 * 24)) * 60;
            }

            if (_Schedule.EndDay > Time)
            {
                var TotalMin = _Schedule.EndDay.Subtract(Time).TotalMinutes;
                Result.DayToEnd = MyType.CInt(TotalMin / 60 / 24);
                Result.MinToEnd = (MyType.CInt(TotalMin) - MyType.CInt(Result.DayToEnd * 60 * 24)) * 60;
            }

            return Result;
            
        }


        public List<PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete> GetComponentCompletedStatusByWeeklyReportGUID(Guid GUID)
        {
            var WeeklyReport = Context.WeeklyReports.Where(x => x.GUID == GUID).FirstOrDefault();
            if (WeeklyReport == null)
                return null;

            var ProjectReportID = Context.ProjectReports.Where(x => x.WeeklyReportID == WeeklyReport.ID).FirstOrDefault();
            if (ProjectReportID == null)
                return null;

            var Result = new List<PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete>();

            // Planned Update Progress
            var Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "پیشرفت بسته های کاری";
            Ris.Version = 0;
            Ris.Completed = Context.WR_WorkPackages.Where(x => x.WeeklyReportID == WeeklyReport.ID && x.WrWpVersion == 0 && x.WorkPackage.WorkPackageType.IsWbs == true).Count() > 0;
            Result.Add(Ris);

            // Planned WBS Progress
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "پیشرفت براساس WBS";
            Ris.Version = 0;
            Ris.Completed = Context.WR_WorkPackages.Where(x => x.WeeklyReportID == WeeklyReport.ID && x.WrWpVersion == 0 && x.WorkPackage.WorkPackageType.IsWbs == false).Count() > 0;
            Result.Add(Ris);

            // Planned Milestone Progress
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "مایلستونهای کلیدی";
            Ris.Version = 0;
            Ris.Completed = Context.WR_ProjectMilestones.Where(x => x.WeeklyReportID == WeeklyReport.ID  && x.MilestoneVersion == 0).Count() > 0;
            Result.Add(Ris);

            // Planned Solution Progress
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "فعالیت در راهکارها";
            Ris.Version = 0;
            Ris.Completed = Context.SolutionHistories.Where(x => x.ProjectReportID == ProjectReportID.ID  && x.User.UserType.Version == 0).Count() > 0;
            Result.Add(Ris);

            // Planned Photo gallery
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "گالری تصاویر";
            Ris.Version = 0;
            Ris.Completed = Context.ProjectProgressImagess.Where(x => x.ProjectReportID == ProjectReportID.ID  && x.User.UserType.Version == 0).Count() > 0;
            Result.Add(Ris);

            // Planned Well Progress
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "پیشرفت حفاری";
            Ris.Version = 0;
            Ris.Completed = Context.WellDrillProgresses.Where(x => x.ProjectReportID == ProjectReportID.ID  && x.UserTypeVersion == 0).Count() > 0;
            Result.Add(Ris);

            // Planned Well Milestone Progress
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "مایلستونهای حفاری";
            Ris.Version = 0;
            Ris.Completed = Context.WellMilestoneProgresses.Where(x => x.ProjectReportID == ProjectReportID.ID  && x.UserTypeVersion == 0).Count() > 0;
            Result.Add(Ris);


            // Actual Update Progress
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "پیشرفت بسته های کاری";
            Ris.Version = 1;
            Ris.Completed = Context.WR_WorkPackages.Where(x => x.WeeklyReportID == WeeklyReport.ID && x.WrWpVersion == 1 && x.WorkPackage.WorkPackageType.IsWbs == true).Count() > 0;
            Result.Add(Ris);

            // Actual WBS Progress
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "پیشرفت براساس WBS";
            Ris.Version = 1;
            Ris.Completed = Context.WR_WorkPackages.Where(x => x.WeeklyReportID == WeeklyReport.ID && x.WrWpVersion == 1 && x.WorkPackage.WorkPackageType.IsWbs == false).Count() > 0;
            Result.Add(Ris);

            // Actual Milestone Progress
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "مایلستونهای کلیدی";
            Ris.Version = 1;
            Ris.Completed = Context.WR_ProjectMilestones.Where(x => x.WeeklyReportID == WeeklyReport.ID  && x.MilestoneVersion == 1).Count() > 0;
            Result.Add(Ris);

            // Actual Solution Progress
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "فعالیت در راهکارها";
            Ris.Version = 1;
            Ris.Completed = Context.SolutionHistories.Where(x => x.ProjectReportID == ProjectReportID.ID  && x.User.UserType.Version == 1).Count() > 0;
            Result.Add(Ris);

            // Actual Photo gallery
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "گالری تصاویر";
            Ris.Version = 1;
            Ris.Completed = Context.ProjectProgressImagess.Where(x => x.ProjectReportID == ProjectReportID.ID  && x.User.UserType.Version == 1).Count() > 0;
            Result.Add(Ris);

            // Actual Well Progress
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "پیشرفت حفاری";
            Ris.Version = 1;
            Ris.Completed = Context.WellDrillProgresses.Where(x => x.ProjectReportID == ProjectReportID.ID  && x.UserTypeVersion == 1).Count() > 0;
            Result.Add(Ris);

            // Actual Well Milestone Progress
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "مایلستونهای حفاری";
            Ris.Version = 1;
            Ris.Completed = Context.WellMilestoneProgresses.Where(x => x.ProjectReportID == ProjectReportID.ID  && x.UserTypeVersion == 1).Count() > 0;
            Result.Add(Ris);



            // Complete Update Progress
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "پیشرفت بسته های کاری";
            Ris.Version = 2;
            Ris.Completed = Context.WR_WorkPackages.Where(x => x.WeeklyReportID == WeeklyReport.ID && x.WrWpVersion == 2 && x.WorkPackage.WorkPackageType.IsWbs == true).Count() > 0;
            Result.Add(Ris);

            // Complete WBS Progress
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "پیشرفت براساس WBS";
            Ris.Version = 2;
            Ris.Completed = Context.WR_WorkPackages.Where(x => x.WeeklyReportID == WeeklyReport.ID && x.WrWpVersion == 2 && x.WorkPackage.WorkPackageType.IsWbs == false).Count() > 0;
            Result.Add(Ris);

            // Complete Milestone Progress
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "مایلستونهای کلیدی";
            Ris.Version = 2;
            Ris.Completed = Context.WR_ProjectMilestones.Where(x => x.WeeklyReportID == WeeklyReport.ID && x.MilestoneVersion == 2).Count() > 0;
            Result.Add(Ris);

            // Complete Solution Progress
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "فعالیت در راهکارها";
            Ris.Version = 2;
            Ris.Completed = Context.SolutionHistories.Where(x => x.ProjectReportID == ProjectReportID.ID && x.User.UserType.Version == 2).Count() > 0;
            Result.Add(Ris);

            // Complete Photo gallery
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "گالری تصاویر";
            Ris.Version = 2;
            Ris.Completed = Context.ProjectProgressImagess.Where(x => x.ProjectReportID == ProjectReportID.ID && x.User.UserType.Version == 2).Count() > 0;
            Result.Add(Ris);

            // Complete Well Progress
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "پیشرفت حفاری";
            Ris.Version = 2;
            Ris.Completed = Context.WellDrillProgresses.Where(x => x.ProjectReportID == ProjectReportID.ID && x.UserTypeVersion == 2).Count() > 0;
            Result.Add(Ris);

            // Complete Well Milestone Progress
            Ris = new PMIS.Infrastructure.ViewModels.WeeklyReport.ComponentComplete();
            Ris.ComponentText = "مایلستونهای حفاری";
            Ris.Version = 2;
            Ris.Completed = Context.WellMilestoneProgresses.Where(x => x.ProjectReportID == ProjectReportID.ID && x.UserTypeVersion == 2).Count() > 0;
            Result.Add(Ris);


            return Result;
        }
    }
}
