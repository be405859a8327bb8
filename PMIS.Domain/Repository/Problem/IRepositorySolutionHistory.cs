/*
 * Manages the change history of a solution: list the entries, load one entry, save a new one and
 * check whether a user may change the history.
 */
using PMIS.Domain.Entities.Problem;
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.Problem;
using System;
using System.Linq;

namespace PMIS.Domain.Repository.Problem
{
    public interface IRepositorySolutionHistory
    {
        IQueryable<PMIS.Infrastructure.ViewModels.Problem.SolutionHistory> GetBySolutionGUID(Guid SolutionGUID);
        PMIS.Domain.Entities.Problem.SolutionHistory GetByGUID(Guid GUID);
        /// <summary>
        /// Returns an ErrorMessage instead of throwing, so callers must inspect the result to
        /// detect failure.
        /// </summary>
        ErrorMessage SaveData(PMIS.Infrastructure.ViewModels.Problem.SolutionHistory SolutionHistory);
        /// <summary>
        /// SaveData takes no separate user GUID, so callers that need to enforce who may edit can
        /// check this flag first.
        /// </summary>
        Boolean UserAllowToChangeHistory(Guid SolutionGUID, Guid UserGUID);
    }
}
