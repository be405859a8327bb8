/*
 * Reads and writes user data through the shared PMISDBContext. It projects users into view models,
 * finds a login by username, password and software, lists a user's project GUIDs, stores login
 * tokens, and decides whether the caller may run an operation or edit a report. UserPermission
 * ties these together at request time. It takes the token from the current request's Authorization
 * header and finds the UserToken row that InsertToken added. It then checks that user's explicit
 * operation rows before falling back to role grants.
 */
using Microsoft.AspNetCore.Http;
using PMIS.Domain.Entities.BaseTable;
using PMIS.Domain.Entities.Menu;
using PMIS.Infrastructure;
using DomainEntities = PMIS.Domain.Entities.Athuntication;
using ProjectEntities = PMIS.Domain.Entities.ProjectInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.UserActivity;
using PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.UserActivityType;
using PMIS.Infrastructure.ViewModels.Menu;
using PMIS.Infrastructure.ViewModels;
using Microsoft.EntityFrameworkCore;
using PMIS.Infrastructure.ViewModels.Athuntication.User;

namespace PMIS.Domain.Repository.Athuntication.User
{
    public class RepositoryUser : IRepositoryUser
    {
        #region INJECTIONS
        protected readonly PMISDBContext Context;
        /// <summary>
        /// Used only by UserPermission, to read the Authorization header of the request in
        /// progress. A missing HttpContext is treated there as an unidentified user.
        /// </summary>
        private IHttpContextAccessor _httpContextAccessor;
        public RepositoryUser(PMISDBContext context, IHttpContextAccessor httpContextAccessor)
        {
            Context = context;
            _httpContextAccessor = httpContextAccessor;
        }

        #endregion

        #region SELECT DATA
        public IQueryable<Infrastructure.ViewModels.Athuntication.User.User> GetAll()
        {
            // Inner join on UserTypes, so a user whose UserTypeID matches no row is left out. The
            // query runs only when the caller enumerates it, so callers can add filters first.
            return from User in Context.Users
                   join UserType in Context.UserTypes on User.UserTypeID equals UserType.ID

                   select new Infrastructure.ViewModels.Athuntication.User.User
                   {
                       GUID = User.GUID,
                       Name = User.Name,
                       Family = User.Family,
                       UserID = User.UserID,
                       isActive = User.isActive,
                       Mobile = User.Mobile,
                       Email = User.Email,
                       Phone = User.Phone,

                       UserTypeID = UserType.ID,
                       UserTypeName = UserType.Name,
                   };
        }

        public bool CheckForExist(string Username)
        {
            // Exact match of Username against the UserID column; true when at least one row
            // matches.
            return Context.Users.Where(w =>
            w.UserID == Username
            ).Count() > 0; ;
        }

        public Infrastructure.ViewModels.Athuntication.User.User GetByUsernamePassword(string Username, string Password, long SoftwareID)
        {
            // The user must match username and password and also be linked to SoftwareID through
            // UserSoftwares, otherwise null is returned. isActive and PasswordExpire are copied
            // out, not filtered on, so the caller has to check them.
            return (from User in Context.Users
                    join UserType in Context.UserTypes on User.UserTypeID equals UserType.ID
                    join UserSoftware in Context.UserSoftwares on User.ID equals UserSoftware.UserID
                    where User.UserID == Username && User.Password == Password && UserSoftware.SoftwareID == SoftwareID
                    select new Infrastructure.ViewModels.Athuntication.User.User
                    {
                        ID = User.ID,
                        GUID = User.GUID,
                        Name = User.Name,
                        Family = User.Family,
                        UserID = User.UserID,
                        isActive = User.isActive,
                        PasswordExpire = User.PasswordExpire,
                        Mobile = User.Mobile,
                        Email = User.Email,
                        Phone = User.Phone,

                        UserTypeID = UserType.ID,
                        UserTypeName = UserType.Name,
                    }).FirstOrDefault();
        }

        public List<Guid> GetUserProjects(Guid UserGUID, int SoftwareID)
        {
            // Projects without a GUID are dropped, so .Value cannot throw. There is no Distinct,
            // so two link rows for one project give that GUID twice.
            return (from User in Context.Users
                    join UserProject in Context.UserProjects on User.ID equals UserProject.UserID
                    join Project in Context.Projects on UserProject.ProjectID equals Project.ID
                    where User.GUID == UserGUID && UserProject.SoftwareID == SoftwareID && Project.GUID != null
                    select Project.GUID.Value).ToList();
        }

        public Infrastructure.ViewModels.Athuntication.PermisionResult UserPermission(int SoftwareOperationID, long? ProjectID = null)
        {
            // The result starts as denied; every early return below leaves HasPermision false and
            // only sets the message.
            Infrastructure.ViewModels.Athuntication.PermisionResult PermisionResult = new Infrastructure.ViewModels.Athuntication.PermisionResult();
            PermisionResult.HasPermision = false;

            string Token = null;
            var cHttpContext = _httpContextAccessor?.HttpContext;
            if (cHttpContext != null && AuthenticationHeaderValue.TryParse(cHttpContext.Request.Headers["Authorization"].ToString(), out AuthenticationHeaderValue Authorization))
            {
                // A header with a scheme and a value, such as "Bearer abc", gives Parameter "abc".
                // A bare "abc" parses as a scheme with no parameter, so the scheme text is used as
                // the token instead.
                Token = Authorization.Parameter ?? Authorization.Scheme;
            }
            // If the same token was stored more than once, the row with the highest ID wins.
            var UserToken = Token == null ? null : Context.UserTokens.Where(w => w.Token == Token).OrderByDescending(o => o.ID).FirstOrDefault();
            if (UserToken == null)
            {
                PermisionResult.ErrorMessage = "کاربر شناسایی نشد. لطفا مجددا وارد سیستم شوید.";
                return PermisionResult;
            }

            int? cProjectID = (int?)ProjectID;

            // A null ProjectID argument accepts rows for any project, and a row with a null
            // ProjectID applies to every project. Example: asking for project 5 matches rows with
            // ProjectID 5 or null, but not 7.
            var UserOperations = Context.UserOperations.Where(w => w.UserID == UserToken.UserID && w.SoftwareOperationID == SoftwareOperationID
                                                             && (cProjectID == null || w.ProjectID == null || w.ProjectID == cProjectID)).ToList();
            // An explicit deny outranks everything, so it is checked before grants; a user with
            // both a denied and a granted row is refused.
            if (UserOperations.Where(w => w.Granted == false).Count() > 0)
            {
                PermisionResult.ErrorMessage = "شما مجاز به انجام این عملیات نمی باشید.";
                return PermisionResult;
            }
            if (UserOperations.Where(w => w.Granted == true).Count() > 0)
            {
                PermisionResult.HasPermision = true;
                PermisionResult.ErrorMessage = "";
                return PermisionResult;
            }

            // Reached only when the user has no explicit row for this operation. Any of the user's
            // roles that includes the operation, under the same project filter, is enough.
            bool HasRoleOperation = (from UserRole in Context.UserRoles
                                     join RoleOperation in Context.RoleOperations on UserRole.RoleID equals RoleOperation.RoleID
                                     where UserRole.UserID == UserToken.UserID && RoleOperation.SoftwareOperationID == SoftwareOperationID
                                     && (cProjectID == null || UserRole.ProjectID == null || UserRole.ProjectID == cProjectID)
                                     select UserRole.ID).Count() > 0;
            if (!HasRoleOperation)
            {
                PermisionResult.ErrorMessage = "شما مجاز به انجام این عملیات نمی باشید.";
                return PermisionResult;
            }

            PermisionResult.HasPermision = true;
            PermisionResult.ErrorMessage = "";
            return PermisionResult;
        }
        #endregion

        #region GET DATA BY ID OR GUID

        public DomainEntities.User GetByGUID(Guid GUID)
        {
            return Context.Users.Where(w => w.GUID == GUID).FirstOrDefault();
        }

        public IQueryable<UserActivity> GetUserActivities(Guid GUID)
        {
            return from User in Context.Users
                   join UserActivity in Context.UserActivities on User.ID equals UserActivity.UserID
                   where User.GUID == GUID
                   select new Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.UserActivity.UserActivity
                   {
                       gDate = UserActivity.gDate,
                       sDate = UserActivity.sDate,
                       sTime = UserActivity.sTime,
                       IPAddress = UserActivity.IPAddress,
                       Description = UserActivity.Description,
                       isSuccess = UserActivity.isSuccess,
                   };
        }


        #endregion

        #region DML  INSERT UPDATE DELETE

        public bool InsertToken(Guid UserGUID, int UserID, string Token, string IPAddress)
        {
            // Only adds the row to the context; it is written when the context is saved elsewhere,
            // and the method returns true regardless.
            Domain.Entities.User.UserToken UserToken = new Domain.Entities.User.UserToken();
            UserToken.IPAddress = IPAddress;
            UserToken.UserGUID = UserGUID;
            UserToken.UserID = UserID;
            UserToken.Token = Token;
            UserToken.sDate = Infrastructure.MyType.CPersian(DateTime.Now);
            UserToken.gDate = DateTime.Now;

            Context.UserTokens.Add(UserToken);

            return true;
        }

        public bool SetActivity(UserActivityType.ActivityType ActivityType, Guid UserGUID, string IPAddress, string Description = "")
        {
            return true;
        }
        #endregion

        #region PRIVATE METHODS

        public List<Infrastructure.ViewModels.Menu.PanelMenu> GetUserMenu(Guid UserGUID)
        {
            return null;
        }

        public ErrorMessage UserCanWorkOnReport(DomainEntities.User User, ProjectEntities.Project Project, ProjectEntities.ProjectReport ProjectReport)
        {

            ErrorMessage ErrorMessage = new ErrorMessage();// Err 1 => 'The users does not have permission to work on Report', 2:'The Report is approaved',

            DateTime cTime = DateTime.Now;

            // User type 1 skips both the approval and the schedule checks and gets code 0.
            if (User.UserTypeID == 1)
            {
                ErrorMessage.Code = 0;
                ErrorMessage.Message = "";
                return ErrorMessage;
            }
            // Each schedule row becomes a time window counted from the report's start. Example:
            // ReportStartDate at midnight on day D, with StartDay 2 at 08:00 and EndDay 4 at
            // 17:00, gives a window from D+2 08:00 to D+4 17:00.
            var Sechedules = (from s in Context.ProjectUserTypeSchedules
                              where s.ProjectID == Project.ID && s.ReportPeriodTypeID == Project.ReportPeriodTypeID
                              select new
                              {
                                  s.UserTypeID,
                                  StartDay = ProjectReport.ReportStartDate.AddDays(Convert.ToDouble(s.StartDay)).Add(s.StartTime),
                                  EndDay = ProjectReport.ReportStartDate.AddDays(Convert.ToDouble(s.EndDay)).Add(s.EndTime),
                                  s.FinalApproved,
                                  s.FlowLevel,
                                  s.UserType.Version
                              }).ToList();
            // For user types above 2, an approved weekly report blocks edits with code 2 before
            // the schedule is checked. The block applies when the user's own flag is set
            // (Executor, Contractor or MC), or when both executor and manager have approved.
            // ProjectReport.WeeklyReport must be loaded.
            if (User.UserTypeID > 2)
            {
                Domain.Entities.WeeklyReport.WeeklyReport WeeklyReport = ProjectReport.WeeklyReport;
                if (
                    (User.UserTypeID == (int)CommonPMIS.UserTypeEnum.Executor && WeeklyReport.ExecutorApproved == true) ||
                    (User.UserTypeID == (int)CommonPMIS.UserTypeEnum.Contractor && WeeklyReport.ContractorApproved == true) ||
                    (User.UserTypeID == (int)CommonPMIS.UserTypeEnum.MC && WeeklyReport.MCApproved == true) ||
                    (WeeklyReport.ExecutorApproved == true && WeeklyReport.ManagerApproved == true)
                    )
                {
                    ErrorMessage.Code = 2;
                    ErrorMessage.Message = "گزارش دوره فعال با شماره " + ProjectReport.ReportNO + " تایید شده است و شما مجاز به تغییر داده ها نمیباشید.";
                    return ErrorMessage;
                }
            }
            // Only windows for the user's own type count. Both bounds are strict, so a request
            // exactly at the start or end time falls outside and gets code 1.
            if (
                Sechedules.Where(w => w.UserTypeID == User.UserTypeID && w.StartDay < cTime && cTime < w.EndDay).FirstOrDefault() == null)
            {
                ErrorMessage.Code = 1;
                ErrorMessage.Message = "بر اساس جدول زمانبندی شما مجاز به ثبت اطلاعات نمی باشید. لطفا با مدیر سیستم تماس بگیرید.";
                return ErrorMessage;
            }
            ErrorMessage.Code = 0;
            ErrorMessage.Message = "";
            return ErrorMessage;
        }
        #endregion

    }
}
