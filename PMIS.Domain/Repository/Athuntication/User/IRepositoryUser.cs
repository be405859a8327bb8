/*
 * Declares user operations for authentication. It covers credential lookup within a software,
 * permission checks per operation, listings keyed by the user's GUID (projects, activities and
 * menu), token and activity recording, and a check of whether a user may work on a project report.
 */
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.Athuntication;
using PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.UserActivityType;
using PMIS.Infrastructure.ViewModels.Menu;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PMIS.Domain.Repository.Athuntication.User
{
    public interface IRepositoryUser
    {
        /// <summary>
        /// ProjectID defaults to null, so a permission can be checked without naming a project.
        /// </summary>
        PermisionResult UserPermission(int SoftwareOperationID, long? ProjectID = null);

        IQueryable<Infrastructure.ViewModels.Athuntication.User.User> GetAll();

        /// <summary>
        /// SoftwareID is part of the lookup, so the same credentials are matched within one
        /// software.
        /// </summary>
        Infrastructure.ViewModels.Athuntication.User.User GetByUsernamePassword(string Username, string Password, long SoftwareID);

        Domain.Entities.Athuntication.User GetByGUID(Guid GUID);

        List<Guid> GetUserProjects(Guid GUID, int SoftwareID);

        IQueryable<Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.UserActivity.UserActivity> GetUserActivities(Guid GUID);

        bool CheckForExist(string Username);

        List<PanelMenu> GetUserMenu(Guid GUID);

        bool InsertToken(Guid GUID, int UserID, string Token, string IPAddress);

        /// <summary>
        /// Description defaults to an empty string when the caller passes none.
        /// </summary>
        bool SetActivity(UserActivityType.ActivityType ActivityType, Guid GUID, string IPAddress, string Description = "");

        ErrorMessage UserCanWorkOnReport(Domain.Entities.Athuntication.User User, Domain.Entities.ProjectInfo.Project Project, Domain.Entities.ProjectInfo.ProjectReport ProjectReport);

    }
}
