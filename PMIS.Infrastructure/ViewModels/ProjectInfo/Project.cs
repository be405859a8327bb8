/*
 * Holds the editable fields of one project: classification, location coordinates, budget and
 * contract prices, the executor, managing contractor and contractor contacts, well counts and
 * capacity, and reporting settings. Almost every value is nullable, so a partly filled record can
 * be represented. ID and CurrencyID are the only non-nullable value-type properties, and both
 * default to 0. A second currency, contract price and exchange rate sit beside the first set as
 * separate properties, with no link between them in this class.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.ProjectInfo
{
    public class Project
    {
        #region Properties

        public int ID { get; set; }

        /// <summary>
        /// GUID is nullable here, while ID is a plain int that defaults to 0.
        /// </summary>
        public Guid? GUID { get; set; }

        public int? ProjectTypeID { get; set; }

        public string ProjectTypeName { get; set; }

        public int? AreaID { get; set; }

        public string AreaName { get; set; }

        public string ProjectCode { get; set; }

        public string ProjectSubject { get; set; }

        public decimal? ProjectBudget { get; set; }

        public int? ExecutorNOCID { get; set; }

        public string ExecutorNOCName { get; set; }

        public string ExecutorName { get; set; }

        public string ExecutorMobile { get; set; }

        public int? MCCompanyID { get; set; }

        public string MCCompanyName { get; set; }

        public string MCManagerName { get; set; }

        public string MCMobile { get; set; }

        public decimal? ContractPrice { get; set; }

        public int? ContractorID { get; set; }

        public string ContractorName { get; set; }

        public string ContractorManagerName { get; set; }

        public string ContractorMobile { get; set; }

        public string ContractorExecutiveFullName { get; set; }

        public string ContractorExecutiveMobile { get; set; }

        /// <summary>
        /// ProjectActualStart and its string counterpart are independent properties; setting one
        /// does not update the other.
        /// </summary>
        public DateTime? ProjectActualStart { get; set; }

        public string ProjectActualShamsiStart { get; set; }

        public bool? IsClosed { get; set; }

        public bool? IsDeleted { get; set; }

        /// <summary>
        /// Long and Lat are decimals, so coordinates keep exact decimal digits rather than binary
        /// floating-point values.
        /// </summary>
        public decimal? Long { get; set; }

        public decimal? Lat { get; set; }

        public int? NewWells { get; set; }

        public int? ReEntryWells { get; set; }

        public int? WorkOverWells { get; set; }

        public decimal? NetCapacity { get; set; }

        public string SurfaceFacilities { get; set; }

        public int? ReportPeriodTypeID { get; set; }

        public int? PreStartMilestoneID { get; set; }
        /// <summary>
        /// ReportDaysOfWeek is a single nullable int, not a collection of days.
        /// </summary>
        public int? ReportDaysOfWeek { get; set; }
        public int CurrencyID { get; set; }
        public decimal? MinimumSPI { get; set; }

        public int? ReportStartDayPeriod { get; set; }

        public int? EffectiveDayPeriod { get; set; }
        public decimal? ExchangeRate { get; set; }

        public int? IssueUserTypeID { get; set; }

        public int? ProjectContractTypeID { get; set; }
        public string FundingSource { get; set; }
        public int? ClientCompanyID { get; set; }
        public int? ContractorCompanyID { get; set; }
        public int? ManagmentContractorCompanyID { get; set; }
        public int? ProjectPortfolioID { get; set; }
        /// <summary>
        /// CurrencyID2, ContractPrice2 and ExchangeRate2 mirror CurrencyID, ContractPrice and
        /// ExchangeRate; unlike CurrencyID, CurrencyID2 is nullable.
        /// </summary>
        public int? CurrencyID2 { get; set; }
        public decimal? ContractPrice2 { get; set; }
        public decimal? ExchangeRate2 { get; set; }

        #endregion Properties
    }
}
