/*
 * Reads and rewrites milestone baseline rows for one project and baseline number through a shared
 * data context. The grid query starts from a replan, takes its project and WpBaselineNo, and
 * left-joins every milestone of that project to its baseline row for that number. SaveData
 * replaces a project's whole baseline set for one number unless the matching replan is active. No
 * method here calls save on the context, so removals and additions stay pending until the caller
 * saves.
 */
using PMIS.Domain.Entities.ProjectInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using PMIS.Infrastructure;

namespace PMIS.Domain.Repository.ProjectInfo
{
  public class RepositoryMilestoneBaseline: IRepositoryMilestoneBaseline
  {
    protected readonly PMISDBContext Context;

    public RepositoryMilestoneBaseline(PMISDBContext context)
    {
      Context = context;
    }

    public MilestoneBaseline GetByGUID(Guid GUID)
    {
      // Returns null when no baseline row has this GUID.
      return Context.MilestoneBaselines.Where(w => w.GUID == GUID).FirstOrDefault();
    }

    public IQueryable<PMIS.Infrastructure.ViewModels.ProjectInfo.MilestoneBaselineForGrid> GetAllMilestoneBaselineByProjectReplaneGUIDForPlannig(Guid ProjectReplaneGUID)
    {
      //all milestones of the project with their baseline in this replan (if any)
      var _ProjectReplan = Context.ProjectReplans.Where(w => w.GUID == ProjectReplaneGUID).FirstOrDefault();
      // With no matching replan both ProjectID and BaselineNo become -1, and the filters below
      // then look for project -1 and baseline -1.
      int ProjectID = _ProjectReplan == null ? -1 : _ProjectReplan.ProjectID;
      int BaselineNo = _ProjectReplan == null ? -1 : _ProjectReplan.WpBaselineNo;
      return from ProjectMilestone in Context.ProjectMilestones
             join MilestoneBaseline in Context.MilestoneBaselines.Where(w => w.BaselineNo == BaselineNo)
             on ProjectMilestone.ID equals MilestoneBaseline.ProjectMilestoneID into MilestoneBaselines
             from MilestoneBaseline in MilestoneBaselines.DefaultIfEmpty()
             where ProjectMilestone.ProjectID == ProjectID
             orderby ProjectMilestone.MilestoneOrder
             select new PMIS.Infrastructure.ViewModels.ProjectInfo.MilestoneBaselineForGrid
             {
               // The left join keeps milestones that have no baseline row for this number; such
               // rows come back with ID 0, an empty GUID and null finish dates.
               ID = MilestoneBaseline == null ? 0 : MilestoneBaseline.ID,
               GUID = MilestoneBaseline == null ? Guid.Empty : MilestoneBaseline.GUID,
               MilestoneCategoryName = ProjectMilestone.MilestoneType.MilestoneSubCategory.MilestoneCategory.Name,
               MilestoneSubCategoryName = ProjectMilestone.MilestoneType.MilestoneSubCategory.Name,
               MilestoneTypeName = ProjectMilestone.MilestoneType.Name,
               ProjectMilestoneGUID = ProjectMilestone.GUID.Value,
               ProjectMilestoneName = ProjectMilestone.MilestoneTitle,
               BaselineNo = BaselineNo,
               BaselineFinish = MilestoneBaseline == null ? null : MilestoneBaseline.BaselineFinish,
               BaselineShamsiFinish = MilestoneBaseline == null ? null : MilestoneBaseline.BaselineShamsiFinish
             };
    }

    public List<MilestoneBaseline> GetAllMilestoneBaselineByProjectGUID(Guid ProjectGUID, int WpBaselineNo)
    {
      // The project is matched through the milestone's navigation to its project, not by a stored
      // project ID.
      return Context.MilestoneBaselines.Where(w => w.ProjectMilestone.Project.GUID == ProjectGUID
      && w.BaselineNo == WpBaselineNo).ToList();
    }

    public int SaveData(List<PMIS.Infrastructure.ViewModels.ProjectInfo.MilestoneBaseline> MilestoneBaselines)
    {
      // An empty list returns 0 and leaves the context untouched.
      if (MilestoneBaselines.Count() == 0)
        return 0;
      // The first item alone fixes the project and baseline number that the check and the deletion
      // below use for the whole batch.
      var _MilestoneBaseline = MilestoneBaselines.FirstOrDefault();

      var _ProjectMilestone = Context.ProjectMilestones.Where(w => w.GUID == _MilestoneBaseline.ProjectMilestoneGUID).FirstOrDefault();
      var isKeyOpen = Context.ProjectReplans.Where(w => w.WpBaselineNo == _MilestoneBaseline.BaselineNo
      && w.ProjectID == _ProjectMilestone.ProjectID).FirstOrDefault().isActive;
      // Result codes: 0 for an empty list, 1 when the matching replan is active and nothing is
      // changed, 2 when the baseline set has been replaced.
      if (isKeyOpen)
        return 1;

      var projectMilestonesID = MilestoneBaselines.Select(s => s.ProjectMilestoneGUID).ToList();

      // BaselineNo is nullable in the view model; Value is read for every new row.
      var BaselineNo = MilestoneBaselines.FirstOrDefault().BaselineNo;
      ProjectMilestone PM = new ProjectMilestone();
      var data = new List<MilestoneBaseline>();
      foreach (var cMilestoneBaseline in MilestoneBaselines)
      {
        // Each item's milestone is looked up by GUID, one query per item.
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
      // Removes every row of this baseline number in the project, not only rows for the listed
      // milestones, before adding the new rows with fresh GUIDs. For example, five existing rows
      // and a list of two leave two rows after the caller saves.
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
      // Queues the same project-and-number deletion that SaveData performs; it returns true
      // whether or not any rows match.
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
