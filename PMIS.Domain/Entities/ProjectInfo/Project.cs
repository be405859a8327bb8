/*
 * Maps the central project record to the Project table through data-annotation attributes and
 * links it to nearly every other project-level entity. Scalar columns hold the project's codes,
 * budget and contract prices, contact names and phones, well counts, reporting settings and
 * nullable foreign-key ids. Each id is paired with a virtual navigation property for the row it
 * points to. Collection properties reach the child rows that carry the project's id, such as
 * milestones, replans, reports, weekly reports, work packages, issues and user assignments.
 */
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.Athuntication.AthunticationBaseTable;
using PMIS.Domain.Entities.BaseTable;
using PMIS.Domain.Entities.Drill;
using PMIS.Domain.Entities.Gallery;
using PMIS.Domain.Entities.Problem;
using PMIS.Domain.Entities.WeeklyReport;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.ProjectInfo
{
    /// <summary>
    /// No schema is given here, so the table is placed in the database's default schema, unlike the
    /// entities marked "prj" elsewhere in this namespace.
    /// </summary>
    [Table("Project")]
    public class Project
    {
        /// <summary>
        /// Every collection navigation starts as an empty HashSet, so code can call Add on a newly
        /// built Project before it is saved without a null check. The setters are public, though,
        /// so a later assignment can still replace a set or set it to null.
        /// </summary>
        public Project()
        {
            this.ProjectPreStartActuals = new HashSet<ProjectPreStartActual>();
            this.ProjectPreStartMilestones = new HashSet<ProjectPreStartMilestone>();
            this.UserProjects = new HashSet<UserProject>();
            this.UserRoles = new HashSet<UserRole>();
            this.WeeklyReports = new HashSet<WeeklyReport.WeeklyReport>();
            this.WorkPackages = new HashSet<WorkPackage>();
            this.ProjectMilestones = new HashSet<ProjectMilestone>();
            this.ProjectUserTypeSchedules = new HashSet<ProjectUserTypeSchedule>();
            this.ProjectReplans = new HashSet<ProjectReplan>();
            this.ProjectReports = new HashSet<ProjectReport>();
            this.Issues = new HashSet<Issue>();
            this.ProjectCompanies = new HashSet<ProjectCompany>();
            this.ProjectPeriodActualProgresses = new HashSet<DataWarehouse.ProjectPeriodActualProgress>();
            this.ProjectPeriodPlanProgresses = new HashSet<DataWarehouse.ProjectPeriodPlanProgress>();
            this.UserOperations = new HashSet<UserOperation>();
        }

        /// <summary>
        /// The identity column ProjectID is surfaced as ID, and its value is produced by the
        /// database on insert, so it stays 0 on a new instance until saved.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Column("ProjectID")]
        public int ID { get; set; }

        /// <summary>
        /// The GUID column is nullable, so rows may exist without one; lookups by GUID must allow
        /// for that.
        /// </summary>
        [Column("ProjectGuid")]
        public Nullable<System.Guid> GUID { get; set; }
        /// <summary>
        /// All of these foreign keys are nullable, which lets a project be stored before its type,
        /// area, reporting period, currency or contract type is chosen.
        /// </summary>
        public Nullable<int> ProjectTypeID { get; set; }
        public Nullable<int> AreaID { get; set; }
        public Nullable<int> ReportPeriodTypeID { get; set; }
        public Nullable<int> PreStartMilestoneID { get; set; }
        public Nullable<int> CurrencyID { get; set; }
        public Nullable<int> ProjectContractTypeID { get; set; }

        /// <summary>
        /// StringLength limits are checked by validation and shape the column size; a longer code
        /// fails validation rather than being cut short.
        /// </summary>
        [StringLength(50)]
        public string ProjectCode { get; set; }

        [StringLength(350)]
        public string ProjectSubject { get; set; }
        public Nullable<decimal> ProjectBudget { get; set; }
        public Nullable<int> ExecutorNOCID { get; set; }

        [StringLength(150)]
        public string ExecutorName { get; set; }

        [StringLength(50)]
        public string ExecutorMobile { get; set; }
        public Nullable<int> MCCompanyID { get; set; }

        [StringLength(150)]
        public string MCManagerName { get; set; }

        [StringLength(50)]
        public string MCMobile { get; set; }
        public Nullable<decimal> ContractPrice { get; set; }
        public Nullable<int> ContractorID { get; set; }

        [StringLength(150)]
        public string ContractorManagerName { get; set; }

        [StringLength(50)]
        public string ContractorMobile { get; set; }

        [StringLength(150)]
        public string ContractorExecutiveFullName { get; set; }

        [StringLength(50)]
        public string ContractorExecutiveMobile { get; set; }
        public Nullable<bool> IsClosed { get; set; }
        public Nullable<bool> IsDeleted { get; set; }
        /// <summary>
        /// Longitude and latitude are kept as decimals and are both optional, so a project need not
        /// have a map position.
        /// </summary>
        public Nullable<decimal> Long { get; set; }
        public Nullable<decimal> Lat { get; set; }
        public Nullable<int> NewWells { get; set; }
        public Nullable<int> ReEntryWells { get; set; }
        public Nullable<int> WorkOverWells { get; set; }
        public Nullable<decimal> NetCapacity { get; set; }
        public string SurfaceFacilities { get; set; }
        public Nullable<System.DateTime> ProjectActualStart { get; set; }
        public string ProjectActualShamsiStart { get; set; }
        /// <summary>
        /// ReportDaysOfWeek, ReportStartDayPeriod and EffectiveDayPeriod are plain integers; no
        /// range is enforced on this entity.
        /// </summary>
        public Nullable<int> ReportDaysOfWeek { get; set; }
        public Nullable<decimal> MinimumSPI { get; set; }
        public Nullable<int> ReportStartDayPeriod { get; set; }
        public Nullable<int> EffectiveDayPeriod { get; set; }
        public Nullable<decimal> ExchangeRate { get; set; }
        public Nullable<int> IssueUserTypeID { get; set; }
        public string FundingSource { get; set; }
        /// <summary>
        /// Three separate company ids are kept, one each for the client, the contractor and the
        /// management contractor; each is matched to its navigation by the ForeignKey attributes
        /// below.
        /// </summary>
        public Nullable<int> ClientCompanyID { get; set; }
        public Nullable<int> ContractorCompanyID { get; set; }
        public Nullable<int> ManagmentContractorCompanyID { get; set; }
        public Nullable<int> ProjectPortfolioID { get; set; }
        /// <summary>
        /// A second currency, contract price and exchange rate sit alongside the first set as
        /// independent nullable values, with no navigation property for the second currency.
        /// </summary>
        public Nullable<int> CurrencyID2 { get; set; }
        public Nullable<decimal> ContractPrice2 { get; set; }
        public Nullable<decimal> ExchangeRate2 { get; set; }

        /// <summary>
        /// Navigation properties are virtual, so a lazy-loading proxy can override them and fetch
        /// the related row on first access.
        /// </summary>
        public virtual UserType IssueUserType { get; set; }
        public virtual Area Area { get; set; }

        public virtual Contractor Contractor { get; set; }
        public virtual ExecutorNOC ExecutorNOC { get; set; }
        public virtual MCCompany MCCompany { get; set; }
        public virtual ReportPeriodType ReportPeriodType { get; set; }
        public virtual PreStartMilestone PreStartMilestones { get; set; }
        public virtual Currency Currencys { get; set; }
        public virtual ProjectContractType ProjectContractTypes { get; set; }
        public virtual ICollection<ProjectPreStartActual> ProjectPreStartActuals { get; set; }
        public virtual ICollection<ProjectPreStartMilestone> ProjectPreStartMilestones { get; set; }
        /// <summary>
        /// Three references here share the type Company. Each ForeignKey attribute binds one of
        /// them to its own id column, because naming alone would not decide which column backs
        /// which reference.
        /// </summary>
        [ForeignKey("ClientCompanyID")]
        public virtual Company ClientCompany { get; set; }

        [ForeignKey("ContractorCompanyID")]
        public virtual Company ContractorCompany { get; set; }

        [ForeignKey("ManagmentContractorCompanyID")]
        public virtual Company ManagmentContractorCompany { get; set; }
        public virtual ProjectType ProjectType { get; set; }
        public virtual ProjectPortfolio ProjectPortfolio { get; set; }
        public virtual ICollection<UserProject> UserProjects { get; set; }
        public virtual ICollection<UserRole> UserRoles { get; set; }
        public virtual ICollection<Issue> Issues { get; set; }
        public virtual ICollection<ProjectCompany> ProjectCompanies { get; set; }
        public virtual ICollection<WeeklyReport.WeeklyReport> WeeklyReports { get; set; }
        public virtual ICollection<WorkPackage> WorkPackages { get; set; }
        public virtual ICollection<ProjectMilestone> ProjectMilestones { get; set; }
        public virtual ICollection<ProjectUserTypeSchedule> ProjectUserTypeSchedules { get; set; }
        public virtual ICollection<ProjectReplan> ProjectReplans { get; set; }
        public virtual ICollection<ProjectReport> ProjectReports { get; set; }
        /// <summary>
        /// Both progress collections are typed from the DataWarehouse namespace, not from this one.
        /// </summary>
        public virtual ICollection<DataWarehouse.ProjectPeriodActualProgress> ProjectPeriodActualProgresses { get; set; }
        public virtual ICollection<DataWarehouse.ProjectPeriodPlanProgress> ProjectPeriodPlanProgresses { get; set; }
        public virtual ICollection<UserOperation> UserOperations { get; set; }
    }

}
