using PMIS.Domain.Entities.ProjectInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using PMIS.Infrastructure;

namespace PMIS.Domain.Repository.ProjectInfo
{
  public class RepositoryMilestoneBaseline: IRepositoryMilestoneBaseline
  {
    protected readonly PMIS.Domain.Entities.PMISDBContext Context;

    public RepositoryMilestoneBaseline(PMIS.Domain.Entities.PMISDBContext context)
    {
      Context = context;
    }

    public MilestoneBaseline GetByGUID(Guid GUID)
    {
      return Context.MilestoneBaselines.Where(w => w.GUID == GUID).FirstOrDefault();
    }

    public int SaveData(List<PMIS.Infrastructure.ViewModels.ProjectInfo.MilestoneBaseline> MilestoneBaselines)
    {
      if (MilestoneBaselines.Count() == 0)
        return 0;
      var _MilestoneBaseline = MilestoneBaselines.FirstOrDefault();

      var _ProjectMilestone = Context.ProjectMilestones.Where(w => w.GUID == _MilestoneBaseline.ProjectMilestoneGUID).FirstOrDefault();
      var isKeyOpen = Context.ProjectReplans.Where(w => w.WpBaselineNo == _MilestoneBaseline.BaselineNo
      && w.ProjectID == _ProjectMilestone.ProjectID).FirstOrDefault().isActive;
      if (isKeyOpen)
        return 1;

      var projectMilestonesID = MilestoneBaselines.Select(s => s.ProjectMilestoneGUID).ToList();

      var BaselineNo = MilestoneBaselines.FirstOrDefault().BaselineNo;
      ProjectMilestone PM = new ProjectMilestone();
      var data = new List<MilestoneBaseline>();
      foreach (var cMilestoneBaseline in MilestoneBaselines)
      {
        PM = Context.ProjectMilestones.Where(w => w.GUID == cMilestoneBaseline.ProjectMilestoneGUID).FirstOrDefault();
        data.Add(new MilestoneBaseline
        {
          GUID = Guid.NewGuid(),
          ProjectMilestoneID = PM.ID,
          BaselineNo = BaselineNo.Value,
          BaselineFinish = cMilestoneBaseline.BaselineFinish,
          BaselineShamsiFinish = cMilestoneBaseline.BaselineFinish == null ? null : cMilestoneBaseline.BaselineFinish.CPersian(),
        });
      }
      Context.MilestoneBaselines.RemoveRange(Context.MilestoneBaselines.Join(Context.ProjectMilestones,
     MilestoneBaseline => MilestoneBaseline.ProjectMilestoneID,
     PM => PM.ID,
     (MilestoneBaseline, PM) => new { MilestoneBaseline = MilestoneBaseline, PM = PM })
     .Where(h => h.MilestoneBaseline.BaselineNo == BaselineNo
     && h.PM.ProjectID == _ProjectMilestone.ProjectID).Select(h => h.MilestoneBaseline));
      Context.MilestoneBaselines.AddRange(data);
      return 2;
    }

    public bool RemoveAllByMSBaselineNO(int ProjectID, int BaselineNo)
    {
      Context.MilestoneBaselines.RemoveRange(
        Context.MilestoneBaselines.Join(Context.ProjectMilestones,
        MilestoneBaseline => MilestoneBaseline.ProjectMilestoneID,
        ProjectMilestone => ProjectMilestone.ID,
        (MilestoneBaseline, ProjectMilestone) =>
        new { MilestoneBaseline = MilestoneBaseline, ProjectMilestone = ProjectMilestone })
        .Where(h => h.ProjectMilestone.ProjectID == ProjectID
        && h.MilestoneBaseline.BaselineNo == BaselineNo).Select(h => h.MilestoneBaseline));
      return true;
    }

  }
}
