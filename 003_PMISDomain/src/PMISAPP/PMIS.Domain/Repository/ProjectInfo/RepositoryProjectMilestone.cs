using PMIS.Domain.Entities;
using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using static PMIS.Domain.Repository.Constants;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Domain.Entities.CostEstimation;
using PMIS.Domain.Entities.Admin;
using System.Data.SqlClient;
using PMIS.Domain.Entities.FundingRequest;
using PMIS.Domain.Entities.Progress;
using PMIS.Domain.Entities.ProjectProposal;
using PMIS.Infrastructure.Services;
using PMIS.Domain.Entities.Procurement;

namespace PMIS.Domain.Repository.ProjectInfo
{
    internal class ProjectPercentData
    { 
        public int ProjectID { get; internal set; }
        public int ReportNo { get; internal set; }
        public decimal Percent { get; internal set; }
        public int UserTypeVersion { get; internal set; }
    }
    
    public class RepositoryProjectMilestone : IRepositoryProjectMilestone
    {
        protected readonly PMISDBContext Context;

        public RepositoryProjectMilestone(PMISDBContext context)
        {
            Context = context;
        }

        public ProjectMilestone GetByGUID(Guid GUID)
        {
            return Context.ProjectMilestones.Where(w => w.GUID == GUID).FirstOrDefault();
        }       

    }
}
