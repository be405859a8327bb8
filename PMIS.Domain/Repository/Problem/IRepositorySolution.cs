/*
 * Lists the solutions under one issue as a deferred query, and loads one solution entity by GUID.
 */
using PMIS.Domain.Entities.Problem;
using PMIS.Infrastructure.ViewModels.Problem;
using System;
using System.Linq;

namespace PMIS.Domain.Repository.Problem
{
    public interface IRepositorySolution
    {
        IQueryable<PMIS.Infrastructure.ViewModels.Problem.Solution> GetByIssueGUID(Guid IssueGUID);
        PMIS.Domain.Entities.Problem.Solution GetByGUID(Guid GUID);
    }
}
