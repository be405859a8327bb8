/*
 * Reads drilling well-hole records from the EF context and turns them into grid view models that
 * carry per-row edit and approve flags. GetByGUID returns the raw entity. GetByWellGUID and
 * GetByProjectGUID filter the rows and then pass them, with three role booleans, to the private
 * ToGrid projection. GetByProjectGUID works out those booleans from the requesting user's type,
 * while GetByWellGUID passes a fixed set. Results stay IQueryable, so the projection runs in the
 * database only when the caller enumerates it.
 */
using Microsoft.EntityFrameworkCore;

using System;
using System.Linq;
using PMIS.Infrastructure;
using DM = PMIS.Domain.Entities.DrillBase;


namespace PMIS.Domain.Repository.DrillBase
{
    public class RepositoryWellHole : IRepositoryWellHole
    {
        protected readonly PMISDBContext Context;
        public RepositoryWellHole(PMISDBContext context)
        {
            Context = context;
        }
        public DM.WellHole GetByGUID(Guid GUID)
        {
            return Context.WellHoles.Where(w => w.GUID == GUID).FirstOrDefault();
        }

        public IQueryable<PMIS.Infrastructure.ViewModels.DrillBase.WellHole> GetByWellGUID(Guid WellGUID)
        {
            // No user is looked up here, so the flags are fixed: not admin, editable until
            // approved, never approvable.
            return ToGrid(Context.WellHoles.Where(w => w.Well.GUID == WellGUID), false, true, false);
        }

        public IQueryable<PMIS.Infrastructure.ViewModels.DrillBase.WellHole> GetByProjectGUID(Guid ProjectGUID, Guid UserGUID)
        {
            // An unknown UserGUID leaves User null, so all three flags are false and every row
            // gets CanEdit and CanApprove false.
            var User = Context.Users.Where(w => w.GUID == UserGUID).FirstOrDefault();
            var IsAdmin = User != null && User.UserTypeID == (int)PMIS.CommonPMIS.UserTypeEnum.Admin;
            var IsContractor = User != null && User.UserTypeID == (int)PMIS.CommonPMIS.UserTypeEnum.Contractor;
            // Executor and MC users count as approvers; admins get approve rights too, through the
            // IsAdmin || IsApprover argument below.
            var IsApprover = User != null && (User.UserTypeID == (int)PMIS.CommonPMIS.UserTypeEnum.Executor || User.UserTypeID == (int)PMIS.CommonPMIS.UserTypeEnum.MC);
            return ToGrid(Context.WellHoles.Where(w => w.Well.WorkPackage.Project.GUID == ProjectGUID)
                .OrderBy(o => o.Well.Name).ThenBy(o => o.HoleDepthEnd), IsAdmin, IsContractor, IsAdmin || IsApprover);
        }

        private IQueryable<PMIS.Infrastructure.ViewModels.DrillBase.WellHole> ToGrid(IQueryable<DM.WellHole> WellHoles, bool IsAdmin, bool EditUntilApproved, bool Approver)
        {
            // CanEdit is true for admins; otherwise it needs EditUntilApproved and isApprove not
            // true, so null and false both count as unapproved. CanApprove also needs a StartDate.
            // For example, a contractor row with isApprove null and StartDate null gives CanEdit
            // true and CanApprove false.
            return WellHoles.Select(s => new PMIS.Infrastructure.ViewModels.DrillBase.WellHole()
                {
                    ID = s.ID,
                    GUID = s.GUID,
                    WellGUID = s.Well.GUID,
                    WellName = s.Well.Name,
                    WellLocation = s.Well.WellLocation,
                    HoleID = s.HoleID,
                    HoleName = s.Hole.HoleDiameter,
                    CasingID = s.CasingID,
                    CasingName = s.Casing.CasingDiameter,
                    HoleTypeID = s.HoleTypeID,
                    HoleTypeName = s.HoleType.Name,
                    HoleDepthEnd = s.HoleDepthEnd,
                    StartDate = s.StartDate,
                    StartShamsiDate = s.StartShamsiDate,
                    StartTime = s.StartTime,
                    EndDate = s.EndDate,
                    EndShamsiDate = s.EndShamsiDate,
                    EndTime = s.EndTime,
                    RealExactDepth = s.RealExactDepth,
                    NonProductiveTime = s.NonProductiveTime,
                    EntryDate = s.EntryDate,
                    EntryShamsiDate = s.EntryShamsiDate,
                    ApproveDate = s.ApproveDate,
                    ApproveShamsiDate = s.ApproveShamsiDate,
                    isApprove = s.isApprove,
                    CanEdit = IsAdmin || (EditUntilApproved && s.isApprove != true),
                    CanApprove = Approver && s.isApprove != true && s.StartDate != null,
                    IsAdmin = IsAdmin,
                    IsStarted = s.StartDate != null
                });
        }
    }
}
