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

        public int GetUserTypeActiveReport(Guid ProjectGUID)
        {
            var project = Context.Projects.Where(x => x.GUID == ProjectGUID).FirstOrDefault();
            var result = Context.ProjectUserTypeSchedules.Where(x => x.ProjectID == project.ID && x.FinalApproved == true).FirstOrDefault();
            if (result == null)
            {
                return -1;
            }
            return result.UserTypeID;
        }
    }
}
