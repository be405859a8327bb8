/*
 * Reads issues for a project as a deferred view-model query, loads one issue entity by GUID, and
 * counts open issues for a user.
 */
using PMIS.Domain.Entities.Problem;
using PMIS.Infrastructure.ViewModels.Problem;
using System;
using System.Linq;

namespace PMIS.Domain.Repository.Problem
{
    public interface IRepositoryIssue
    {
        /// <summary>
        /// The isMyTask flag is required and has no default, so every caller must choose between
        /// the user's own issues and the wider set.
        /// </summary>
        IQueryable<PMIS.Infrastructure.ViewModels.Problem.Issue> GetByProjectGUID(Guid ProjectGUID, Guid UserGUID, Boolean isMyTask);
        PMIS.Domain.Entities.Problem.Issue GetByGUID(Guid GUID);
        /// <summary>
        /// The count takes only a user GUID, so it covers that user across all projects rather than
        /// one.
        /// </summary>
        int GetOpenIssuCount(Guid UserGUID);
    }
}
