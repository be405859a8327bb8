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

        public List<Infrastructure.ViewModels.ProjectInfo.ProjectPortfolio> GetUserProjectPortfolio(Guid UserGUID)
        {
            return (from User in Context.Users
                    join UserProject in Context.UserProjects on User.ID equals UserProject.UserID
                    join Project in Context.Projects on UserProject.ProjectID equals Project.ID
                    join ProjectPortfolio in Context.ProjectPortfolios on Project.ProjectPortfolioID equals (int?)ProjectPortfolio.ID
                    where User.GUID == UserGUID && ProjectPortfolio.isActive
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
                    }).Distinct().ToList();
        }
    }
}
