/*
 * Manages the history entries recorded against a solution, one per user per project report. It
 * reads entries by GUID or by solution, and decides whether a user's type ranks high enough in the
 * project's flow schedule to change a solution's history. SaveData finds the latest generated
 * project report and asks RepositoryUser whether the user may work on it, then creates or edits an
 * entry. New entries also copy their status, forecast flag and completion date onto the parent
 * solution. Results come back as an ErrorMessage where Code 0 means saved and Code 1 carries a
 * message.
 */
using PMIS.Domain.Entities.Problem;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Domain.Entities.Athuntication;
using PMIS.Infrastructure;
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.Problem;
using System;
using System.Linq;
using PMIS.Domain.Repository.Athuntication.User;
using Microsoft.AspNetCore.Http;

namespace PMIS.Domain.Repository.Problem
{
    public class RepositorySolutionHistory: IRepositorySolutionHistory
    {
        protected readonly PMISDBContext Context;
        /// <summary>
        /// Held only to pass on to the RepositoryUser that SaveData creates.
        /// </summary>
        private IHttpContextAccessor _httpContextAccessor;
        public RepositorySolutionHistory(PMISDBContext context, IHttpContextAccessor httpContextAccessor)
        {
            Context = context;
            _httpContextAccessor = httpContextAccessor;
        }
        public Entities.Problem.SolutionHistory GetByGUID(Guid GUID)
        {
            return Context.SolutionHistories.Where(w => w.GUID == GUID).FirstOrDefault();
        }
        /// <summary>
        /// Inner joins leave out any entry whose report, status, user or user type row is missing;
        /// no ordering is applied.
        /// </summary>
        public IQueryable<Infrastructure.ViewModels.Problem.SolutionHistory> GetBySolutionGUID(Guid SolutionGUID)
        {
            return from SolutionHistory in Context.SolutionHistories
                   join Solution in Context.Solutions on SolutionHistory.SolutionID equals Solution.ID
                   join ProjectReport in Context.ProjectReports on SolutionHistory.ProjectReportID equals ProjectReport.ID
                   join SolutionStatus in Context.SolutionStatuses on SolutionHistory.SolutionStatusID equals SolutionStatus.ID
                   join User in Context.Users on SolutionHistory.UserID equals User.ID
                   join UserType in Context.UserTypes on User.UserTypeID equals UserType.ID
                   where Solution.GUID == SolutionGUID
                   select new Infrastructure.ViewModels.Problem.SolutionHistory
                   {
                       ID = SolutionHistory.ID,
                       GUID = SolutionHistory.GUID,
                       SolutionGUID = Solution.GUID,
                       ReportNO = ProjectReport.ReportNO,
                       EffectiveReportShamsiDate = ProjectReport.EffectiveReportShamsiDate,
                       SolutionStatusID = SolutionHistory.SolutionStatusID,
                       SolutionStatusName = SolutionStatus.Name,
                       UserGUID = User.GUID,
                       UserName = User.Name + " " + User.Family,
                       UserTypeName = UserType.Name,
                       CompletionDate = SolutionHistory.CompletionDate,
                       CompletionShamsiDate = SolutionHistory.CompletionShamsiDate,
                       isForecast = SolutionHistory.isForecast,
                       Description = SolutionHistory.Description
                   };
        }
        /// <summary>
        /// The responsible company's user type sets the minimum flow level in the project's
        /// schedule. The current user passes if their own user type has a schedule row in the same
        /// project at that level or higher. With the responsible type at level 2, a user type at
        /// level 3 gets true and one at level 1 gets false. The solution, the user and a schedule
        /// row for the responsible type must all exist.
        /// </summary>
        public bool UserAllowToChangeHistory(Guid SolutionGUID, Guid UserGUID)
        {
            Entities.Problem.Solution _Solution = Context.Solutions.Where(x=>x.GUID == SolutionGUID).FirstOrDefault();
            int ResponsibleUserTypeID = _Solution.ResponsibleCompany.UserTypeID;
            int CurrentUserTypeID = Context.Users.Where(x => x.GUID == UserGUID).FirstOrDefault().UserTypeID;
            var _ProjectUserTypeSceduleList = Context.ProjectUserTypeSchedules.Where(x => x.ProjectID == _Solution.Issue.ProjectID);
            int MinumFlowLevel = _ProjectUserTypeSceduleList.Where(x => x.UserTypeID == ResponsibleUserTypeID).FirstOrDefault().FlowLevel;
            bool UserAllowToChange = _ProjectUserTypeSceduleList.Where(x => x.FlowLevel >= MinumFlowLevel && x.UserTypeID == CurrentUserTypeID).Count() > 0;
            return UserAllowToChange;
        }
        /// <summary>
        /// The checks run in order and the first failure returns. They cover, in turn: issue status
        /// 2, a user type outside 3 to 5, no generated report, the RepositoryUser check, and an
        /// existing entry by this user for the same solution and report.
        /// </summary>
        public ErrorMessage SaveData(Infrastructure.ViewModels.Problem.SolutionHistory SolutionHistory)
        {
            ErrorMessage ins = new ErrorMessage();
            var Solution = Context.Solutions.Where(w => w.GUID == SolutionHistory.SolutionGUID).FirstOrDefault();

            if(Solution.Issue.IssueStatusID == 2)
            {
                ins.Code = 1;
                ins.Message = " مسئله راهکار جاری بسته شده است و هر گونه فعالیتی امکانپذیر نمی باشد";
                return ins;
            }
            Project project =Solution.Issue.Project;
            User cUser = Context.Users.Where(w => w.GUID == SolutionHistory.UserGUID).FirstOrDefault();
            if (cUser.UserTypeID != 3 && cUser.UserTypeID != 4 && cUser.UserTypeID != 5) //1.ادمین سیستم 2.مدیر پروژه 3.پیمانکار 4.ناظر 5.کارفرما
            {
                ins.Code = 1;
                ins.Message = "شما مجاز به ثبت اطلاعات نمی باشید.";
                return ins;
            }

            var UserTypeVersion = cUser.UserType.Version;

            // The active report is the generated report of the issue's project with the latest
            // ReportStartDate.
            ProjectReport cProjectReport = Context.ProjectReports.Where(w => w.ProjectID == Solution.Issue.ProjectID 
                                                                            && w.isGenerated == true)
                                                                            .OrderByDescending(o=>o.ReportStartDate)
                                                                            .FirstOrDefault();

            if (cProjectReport == null)
            {
                ins.Code = 1;
                ins.Message = "گزارش فعالی وجود ندارد.";
                return ins;
            }
            ErrorMessage er;
            RepositoryUser repositoryUser = new RepositoryUser(Context, _httpContextAccessor);
            // Any non-zero result from the RepositoryUser check is returned unchanged.
            er = repositoryUser.UserCanWorkOnReport(cUser, project, cProjectReport);
            if (er.Code != 0)
                return er;
            // Leaving out the entry's own GUID lets a user edit their entry for the current report
            // while still blocking a second one.
            if( Context.SolutionHistories
                .Where(x => x.SolutionID == Solution.ID && x.ProjectReportID==cProjectReport.ID && x.UserID == cUser.ID && x.GUID != SolutionHistory.GUID).Count() >= 1)
            {
                ins.Code = 1;
                ins.Message = "شما در هر راهکار تنها در هر دوره مجاز به ثبت یک فعالیت میباشد.";
                return ins;
            }
            bool isNew = false;
            Entities.Problem.SolutionHistory _SolutionHistory = new Entities.Problem.SolutionHistory();
            // An empty GUID creates an entry tied to the solution, the user and the current
            // report. Otherwise the stored entry is loaded only if it belongs to this solution and
            // this user, so another user's entry is rejected.
            if (SolutionHistory.GUID == null || SolutionHistory.GUID == Guid.Empty)
            {
                isNew = true;
                _SolutionHistory.GUID = Guid.NewGuid();
                _SolutionHistory.SolutionID = Solution.ID;
                _SolutionHistory.UserID = MyType.CInt(cUser.ID);
                _SolutionHistory.ProjectReportID = cProjectReport.ID;
            }
            else
            {
                _SolutionHistory = Context.SolutionHistories.Where(w => w.GUID == SolutionHistory.GUID && w.SolutionID == Solution.ID && w.UserID == cUser.ID).FirstOrDefault();
                if (_SolutionHistory == null)
                {
                    ins.Code = 1;
                    ins.Message = "شما مجاز به ثبت اطلاعات نمی باشید.";
                    return ins;
                }
            }
            _SolutionHistory.CompletionDate = SolutionHistory.CompletionDate;
            _SolutionHistory.CompletionShamsiDate = MyType.CPersian(SolutionHistory.CompletionDate);
            _SolutionHistory.Description = SolutionHistory.Description;
            // A completion date on or before the report's effective date marks the entry as
            // actual, and a later date marks it as forecast. With the effective date on day 10,
            // day 10 gives false and day 11 gives true.
            if (SolutionHistory.CompletionDate <= cProjectReport.EffectiveReportDate)
            {
                _SolutionHistory.isForecast = false;
            }
            else
            {
                _SolutionHistory.isForecast = true;
            }

            _SolutionHistory.SolutionStatusID = SolutionHistory.SolutionStatusID;
            _SolutionHistory.UserID = MyType.CInt(cUser.ID);
            
            // Only a new entry updates the parent solution's status, forecast flag, completion
            // dates and user type name. An edit changes the history row alone, which is saved
            // through change tracking on the loaded entity.
            if (isNew)
            {
                Solution.SolutionStatusID = _SolutionHistory.SolutionStatusID;
                Solution.isForecast = _SolutionHistory.isForecast;
                Solution.CompletionDate = _SolutionHistory.CompletionDate;
                Solution.CompletionShamsiDate = _SolutionHistory.CompletionShamsiDate;
                Solution.UserTypeName = cUser.UserType.Name;
                Context.SolutionHistories.Add(_SolutionHistory);
            }
            Context.SaveChanges();
            ins.Code = 0;
            ins.Message = "اطلاعات شما با موفقیت در سیستم ذخیره شد.";
            return ins;
        }
    }
}
