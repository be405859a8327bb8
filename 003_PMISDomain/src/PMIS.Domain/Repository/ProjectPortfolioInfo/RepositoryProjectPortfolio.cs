using PMIS.Infrastructure.ViewModels.ProjectPortfolioInfo;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Infrastructure.ViewModels.ProjectInfo;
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
    }
}
