/*
 * Lists project portfolios and their projects for selection lists and portfolio views. Both
 * methods run their query at once and return it as a List.
 */
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Infrastructure.ViewModels.ProjectInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using PMIS.Infrastructure;

namespace PMIS.Domain.Repository.ProjectPortfolioInfo
{
    public class RepositoryProjectPortfolio :IRepositoryProjectPortfolio
    {
        protected readonly PMISDBContext Context;
        public RepositoryProjectPortfolio(PMISDBContext context)
        {
            Context = context;
        }
        /// <summary>
        /// Returns GUID and subject pairs for every project in the portfolio; an unknown ID yields
        /// an empty list.
        /// </summary>
        public List<ProjectForCombo> GetAllProjects(int ProjectPortfolioID)
        {
            return (from Project in Context.Projects
                                    join ProjectPortfolio in Context.ProjectPortfolios on Project.ProjectPortfolioID equals ProjectPortfolio.ID
                                    where ProjectPortfolio.ID == ProjectPortfolioID 
                                    select new ProjectForCombo
                                    {
                                        GUID = Project.GUID,
                                        Name = Project.ProjectSubject                                    
                                    }).ToList();
        }

        /// <summary>
        /// An unknown user gets an empty list. Only active portfolios are returned. Admins and type
        /// 2 users get all of them, and other users only those holding at least one project linked
        /// to them through UserProjects. A user linked to one project in portfolio 4 gets portfolio
        /// 4 alone, provided it is active.
        /// </summary>
        public List<Infrastructure.ViewModels.ProjectInfo.ProjectPortfolio> GetUserProjectPortfolio(Guid UserGUID)
        {
            var User = Context.Users.Where(x => x.GUID == UserGUID).FirstOrDefault();
            if (User == null)
            {
                return new List<Infrastructure.ViewModels.ProjectInfo.ProjectPortfolio>();
            }
            //admin and engineering deputy see all portfolios (as they see all projects), other users those of their UserProjects
            return (from ProjectPortfolio in Context.ProjectPortfolios
                    where ProjectPortfolio.isActive
                    && (User.UserTypeID == (int)CommonPMIS.UserTypeEnum.Admin || User.UserTypeID == 2
                    || Context.Projects.Any(p => p.ProjectPortfolioID == ProjectPortfolio.ID && Context.UserProjects.Any(x => x.UserID == User.ID && x.ProjectID == p.ID)))
                    select new Infrastructure.ViewModels.ProjectInfo.ProjectPortfolio
                    {
                        ID = ProjectPortfolio.ID,
                        Name = ProjectPortfolio.Name,
                        PBIURL = ProjectPortfolio.PBIURL,
                        PBITitle = ProjectPortfolio.PBITitle,
                        ShowDrilling = ProjectPortfolio.ShowDrilling,
                        ShowWP = ProjectPortfolio.ShowWP,
                        ShowWBS = ProjectPortfolio.ShowWBS,
                        ShowGallery = ProjectPortfolio.ShowGallery
                    }).ToList();
        }
    }
}
