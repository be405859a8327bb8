/*
 * Lists the portfolios a user belongs to, and the projects of one portfolio as combo items.
 */
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.ProjectInfo;
using System;
using System.Collections.Generic;

namespace PMIS.Domain.Repository.ProjectPortfolioInfo
{
    public interface IRepositoryProjectPortfolio
    {
        List<ProjectPortfolio> GetUserProjectPortfolio(Guid UserGUID);

        /// <summary>
        /// Keyed by an integer portfolio ID rather than a user, so it does not narrow by user.
        /// </summary>
        List<PMIS.Infrastructure.ViewModels.ProjectInfo.ProjectForCombo> GetAllProjects(int ProjectPortfolioID);
    }
}
