/*
 * Holds two display shapes for projects. ProjectInfo carries only the subject and the names and
 * contacts of the executor, contractor and managing contractor. ProjectForGrid carries a grid row
 * with codes and names plus plan, portfolio and second-currency details. Both are plain property
 * bags with no logic.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.ProjectInfo
{
    public class ProjectInfo
    {

        #region Properties

        public string ProjectSubject { get; set; }

        public string ExecutorName { get; set; }

        public string ExecutorMobile { get; set; }

        public string ExecutorNOCName { get; set; }

        public string ContractorName { get; set; }

        public string ContractorManagerName { get; set; }

        public string ContractorMobile { get; set; }

        public string MCName { get; set; }

        public string MCManagerName { get; set; }

        public string MCMobile { get; set; }

        #endregion Properties
    }

    public class ProjectForGrid
    {

        #region Properties

        /// <summary>
        /// GUID is non-nullable here, unlike Project.GUID, so an unset row reads as Guid.Empty.
        /// </summary>
        public Guid GUID { get; set; }
        public string ProjectSubject { get; set; }

        public string ProjectCode { get; set; }

        public string AreaName { get; set; }

        public string ProjectTypeName { get; set; }

        public string ExecutorNOCName { get; set; }

        /// <summary>
        /// ProjectBudget is a string here, unlike the nullable decimal in Project, so any number
        /// must be turned into text before it is stored.
        /// </summary>
        public string ProjectBudget { get; set; }

        public string PreStartMilestoneName { get; set; }

        public string ReportPeriodTypeName { get; set; }

        public string CurrencyName { get; set; }
        public string ProjectPlanName { get; set; }

        public int ProjectPlanID { get; set; }
        public int? ProjectPortfolioID { get; set; }

        public int? CurrencyID2 { get; set; }
        /// <summary>
        /// ContractPrice2 and ExchangeRate2 are non-nullable decimals that default to 0, while
        /// CurrencyID2 stays nullable.
        /// </summary>
        public decimal ContractPrice2 { get; set; }
        public decimal ExchangeRate2 { get; set; }

        #endregion Properties
    }
}
