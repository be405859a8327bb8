/*
 * Reads a project's per-user-type report schedules, and the default schedule patterns for its
 * report period type, by project GUID. The two list readers join projects to schedules and copy
 * the columns into new objects: one builds entity instances and the other builds view models that
 * carry user type and period names. The pattern reader first loads the project and shapes the
 * patterns into the same view model, so defaults and saved schedules come back in one form. A
 * separate reader reports which user type holds the final-approved schedule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PMIS.Domain.Entities.ProjectInfo;


namespace PMIS.Domain.Repository.ProjectInfo
{
    public class RepositoryProjectUserTypeSchedule : IRepositoryProjectUserTypeSchedule
    {
        protected readonly PMISDBContext Context;
        
        public RepositoryProjectUserTypeSchedule(PMISDBContext context)
        {
            Context = context;
        }

        public List<ProjectUserTypeSchedule> GetProjectUserTypeScheduleByProjectGUIDForDelete(Guid ProjectGUID)
        {
            // Each joined row becomes a new entity holding only the listed columns, so navigation
            // properties stay unset. Because the objects come from a projection, the context does
            // not track them. No ordering is applied.
            return Context.Projects
                .Join(Context.ProjectUserTypeSchedules,
                    project => project.ID,
                    prjUserTypeSchedules => prjUserTypeSchedules.ProjectID,
                    (project, prjUserTypeSchedules) => new { project, prjUserTypeSchedules })
                .Where(h => h.project.GUID == ProjectGUID)
                .Select(h => new ProjectUserTypeSchedule
                {
                   ID = h.prjUserTypeSchedules.ID,
                   UserTypeID =h.prjUserTypeSchedules.UserTypeID,
                   EndDay=h.prjUserTypeSchedules.EndDay,
                   EndTime=h.prjUserTypeSchedules.EndTime,
                   StartDay=h.prjUserTypeSchedules.StartDay,
                   StartTime=h.prjUserTypeSchedules.StartTime,
                   FinalApproved=h.prjUserTypeSchedules.FinalApproved,
                   FlowLevel=h.prjUserTypeSchedules.FlowLevel,
                   ReportPeriodTypeID=h.prjUserTypeSchedules.ReportPeriodTypeID,
                   ProjectID= h.project.ID
                }).ToList();
        }

        public List<PMIS.Infrastructure.ViewModels.ProjectInfo.ProjectUserTypeSchedule> GetProjectUserTypeScheduleByProjectGUID(Guid ProjectGUID)
        {
            // Rows are sorted by FlowLevel ascending, lowest level first. The names come from the
            // UserType and ReportPeriodType navigations, which the query turns into joins, and
            // MaxPeriodDay is the period type's DayCount.
            return Context.Projects
                .Join(Context.ProjectUserTypeSchedules,
                    project => project.ID,
                    prjUserTypeSchedules => prjUserTypeSchedules.ProjectID,
                    (project, prjUserTypeSchedules) => new { project, prjUserTypeSchedules })
                .Where(h => h.project.GUID == ProjectGUID)
                .OrderBy(o => o.prjUserTypeSchedules.FlowLevel)
                .Select(h => new PMIS.Infrastructure.ViewModels.ProjectInfo.ProjectUserTypeSchedule
                {
                   ID = h.prjUserTypeSchedules.ID,
                   ProjectID = h.project.ID,
                   ProjectGUID = ProjectGUID,
                   ReportPeriodTypeID = h.prjUserTypeSchedules.ReportPeriodTypeID,
                   ReportPeriodTypeName = h.prjUserTypeSchedules.ReportPeriodType.Name,
                   UserTypeID = h.prjUserTypeSchedules.UserTypeID,
                   UserTypeName = h.prjUserTypeSchedules.UserType.Name,
                   StartDay = h.prjUserTypeSchedules.StartDay,
                   StartTime = h.prjUserTypeSchedules.StartTime,
                   EndDay = h.prjUserTypeSchedules.EndDay,
                   EndTime = h.prjUserTypeSchedules.EndTime,
                   FinalApproved = h.prjUserTypeSchedules.FinalApproved,
                   FlowLevel = h.prjUserTypeSchedules.FlowLevel,
                   MaxPeriodDay = h.prjUserTypeSchedules.ReportPeriodType.DayCount
                }).ToList();
        }

        public List<PMIS.Infrastructure.ViewModels.ProjectInfo.ProjectUserTypeSchedule> GetDefualtUserTypeSchedulePatternListByProjectGUID(Guid ProjectGUID)
        {
            // The project's ReportPeriodTypeID decides which patterns apply, and its ID is written
            // into every returned row.
            var project = Context.Projects.Where(x => x.GUID == ProjectGUID).FirstOrDefault();
            // ID holds the pattern's own ID, not a schedule ID, while ProjectID and ProjectGUID
            // come from the project looked up above. Rows are ordered by FlowLevel like the
            // saved-schedule list.
            return Context.UserTypeSchedulePatterns
                .Where(w => w.ReportPeriodTypeID == project.ReportPeriodTypeID)
                .OrderBy(o => o.FlowLevel)
                .Select(s => new PMIS.Infrastructure.ViewModels.ProjectInfo.ProjectUserTypeSchedule
                {
                   ID = s.ID,
                   ProjectID = project.ID,
                   ProjectGUID = ProjectGUID,
                   ReportPeriodTypeID = s.ReportPeriodTypeID,
                   ReportPeriodTypeName = s.ReportPeriodType.Name,
                   UserTypeID = s.UserTypeID,
                   UserTypeName = s.UserType.Name,
                   StartDay = s.StartDay,
                   StartTime = s.StartTime,
                   EndDay = s.EndDay,
                   EndTime = s.EndTime,
                   FinalApproved = s.FinalApproved,
                   FlowLevel = s.FlowLevel,
                   MaxPeriodDay = s.ReportPeriodType.DayCount
                }).ToList();
        }

        public int GetUserTypeActiveReport(Guid ProjectGUID)
        {
            var project = Context.Projects.Where(x => x.GUID == ProjectGUID).FirstOrDefault();
            // Takes the first FinalApproved schedule with no ordering, so if several are
            // final-approved, this query does not fix which user type is returned.
            var result = Context.ProjectUserTypeSchedules.Where(x => x.ProjectID == project.ID && x.FinalApproved == true).FirstOrDefault();
            // -1 means the project has no final-approved schedule, so callers must test for it
            // before using the value as a user type ID.
            if (result == null)
            {
                return -1;
            }
            return result.UserTypeID;
        }
    }
}
