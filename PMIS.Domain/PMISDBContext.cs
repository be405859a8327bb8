/*
 * Exposes the application's entity sets through an Entity Framework Core context whose database
 * provider is picked from a connection string read from disk. Each constructor call reads the
 * first line of the file "connection.setting" into an instance field and copies it into a static
 * field, which GetConnection returns. OnConfiguring then uses that string to choose Npgsql or SQL
 * Server, each with lazy-loading proxies and retry on failure. A static constructor sets an Npgsql
 * compatibility switch once, before any instance exists. The model itself comes only from
 * conventions and entity attributes, because OnModelCreating configures nothing.
 */
using System;
using System.IO;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using PMIS.Domain.Entities;
using PMIS.Domain.Entities.Accounting;
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.Athuntication.AthunticationBaseTable;
using PMIS.Domain.Entities.BaseTable;
using PMIS.Domain.Entities.DataWarehouse;
using PMIS.Domain.Entities.Drill;
using PMIS.Domain.Entities.DrillBase;
using PMIS.Domain.Entities.Gallery;
using PMIS.Domain.Entities.Manual;
using PMIS.Domain.Entities.Menu;
using PMIS.Domain.Entities.Problem;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Domain.Entities.User;
using PMIS.Domain.Entities.WeeklyReport;

namespace PMIS.Domain
{
    public class PMISDBContext : DbContext
    {
        /// <summary>
        /// Static, so every instance shares it and each construction overwrites it. It is null
        /// until the first context is constructed, and afterwards it holds the string read by the
        /// most recent one.
        /// </summary>
        private static string DCS;
        /// <summary>
        /// Stays empty when the settings file has no lines. An empty string does not start with
        /// "Host=", so OnConfiguring then takes the SQL Server branch.
        /// </summary>
        private string DatabaseConnectionString = "";

        /// <summary>
        /// A static constructor runs once per process, before the first instance is created or a
        /// static member is used. That places the switch ahead of any Npgsql work started through
        /// this context.
        /// </summary>
        static PMISDBContext()
        {
            // Turns on Npgsql's legacy DateTime mapping, in which DateTime values do not have to
            // be UTC to be written to timestamp columns.
            AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);
        }

        /// <summary>
        /// The options go to the base class, but the provider is still chosen in OnConfiguring from
        /// the string read here. The relative path is resolved against the process's current
        /// directory, so File.ReadLines throws if the file is missing there.
        /// </summary>
        public PMISDBContext(DbContextOptions<PMISDBContext> options)
            : base(options)
        {
            // File.ReadLines enumerates lazily, so breaking after the first iteration reads only
            // the first line. Example: a file whose lines are "Host=db;Database=pmis" and
            // "Server=x" yields "Host=db;Database=pmis".
            foreach (string line in File.ReadLines("connection.setting"))
            {
                DatabaseConnectionString = line;
                break;
            }

            // Publishes the string for static callers of GetConnection. Nothing calls it back, so
            // it changes only when another instance is constructed.
            DCS = DatabaseConnectionString;
        }

        /// <summary>
        /// EF Core discovers each DbSet property by reflection and adds its entity type to the
        /// model. The set's name serves as the default table name under its conventions.
        /// </summary>
        public virtual DbSet<RoleOperation> RoleOperations { get; set; }
        public virtual DbSet<RoleSoftwareMenu> RoleSoftwareMenus { get; set; }
        public virtual DbSet<User> Users { get; set; }
        public virtual DbSet<UserActivity> UserActivities { get; set; }
        public virtual DbSet<UserOperation> UserOperations { get; set; }
        public virtual DbSet<UserProject> UserProjects { get; set; }
        public virtual DbSet<UserRole> UserRoles { get; set; }
        public virtual DbSet<UserSoftware> UserSoftwares { get; set; }
        public virtual DbSet<UserToken> UserTokens { get; set; }
        public virtual DbSet<Role> Roles { get; set; }
        public virtual DbSet<Software> Softwares { get; set; }
        public virtual DbSet<SoftwareForm> SoftwareForms { get; set; }
        public virtual DbSet<SoftwareMenu> SoftwareMenus { get; set; }
        public virtual DbSet<SoftwareMenuGroup> SoftwareMenuGroups { get; set; }
        public virtual DbSet<SoftwareOperation> SoftwareOperations { get; set; }
        public virtual DbSet<UserActivityType> UserActivityTypes { get; set; }
        public virtual DbSet<Area> Areas { get; set; }
        public virtual DbSet<Company> Companies { get; set; }
        public virtual DbSet<ProjectCompany> ProjectCompanies { get; set; }
        public virtual DbSet<Contractor> Contractors { get; set; }
        public virtual DbSet<CriticalTaskType> CriticalTaskTypes { get; set; }
        public virtual DbSet<Currency> Currencies { get; set; }
        public virtual DbSet<Department> Departments { get; set; }
        public virtual DbSet<ExecutorNOC> ExecutorNOCs { get; set; }
        public virtual DbSet<MCCompany> MCCompanies { get; set; }
        public virtual DbSet<MilestoneBaseline> MilestoneBaselines { get; set; }
        public virtual DbSet<MilestoneCategory> MilestoneCategories { get; set; }
        public virtual DbSet<MilestoneSubCategory> MilestoneSubCategories { get; set; }
        public virtual DbSet<MilestoneType> MilestoneTypes { get; set; }
        public virtual DbSet<OrderType> OrderTypes { get; set; }
        public virtual DbSet<PaymentType> PaymentTypes { get; set; }
        public virtual DbSet<PreStartMilestone> PreStartMilestones { get; set; }
        public virtual DbSet<ProblemStatus> ProblemStatuss { get; set; }
        public virtual DbSet<ProblemType> ProblemTypes { get; set; }
        public virtual DbSet<ProductComponent> ProductComponents { get; set; }
        public virtual DbSet<ProjectType> ProjectTypes { get; set; }
        public virtual DbSet<RBS> RBSs { get; set; }
        public virtual DbSet<RiskConsequence> RiskConsequences { get; set; }
        public virtual DbSet<RiskProbablity> RiskProbablitys { get; set; }
        public virtual DbSet<RiskStatus> RiskStatuss { get; set; }
        public virtual DbSet<RiskType> RiskTypes { get; set; }
        public virtual DbSet<Section> Sections { get; set; }
        public virtual DbSet<UserType> UserTypes { get; set; }
        public virtual DbSet<ReportPeriodType> ReportPeriodTypes { get; set; }
        public virtual DbSet<WorkPackageType> WorkPackageTypes { get; set; }
        public virtual DbSet<ProjectContractType> ProjectContractTypes { get; set; }
        public virtual DbSet<PortalConfig> PortalConfigs { get; set; }
        public virtual DbSet<ProjectPeriodActualProgress> ProjectPeriodActualProgress { get; set; }
        public virtual DbSet<ProjectPeriodPlanProgress> ProjectPeriodPlanProgress { get; set; }
        public virtual DbSet<WellDrillingProgess> WellDrillingProgess { get; set; }
        public virtual DbSet<Manual> Manuals { get; set; }
        public virtual DbSet<ManualType> ManualTypes { get; set; }
        public virtual DbSet<PanelMenu> PanelMenus { get; set; }
        public virtual DbSet<ProjectProgressImages> ProjectProgressImagess { get; set; }
        public virtual DbSet<WorkEnvelope> WorkEnvelopes { get; set; }
        public virtual DbSet<Issue> Issues { get; set; }
        public virtual DbSet<IssueCategory> IssueCategories { get; set; }
        public virtual DbSet<IssuePriority> IssuePriorities { get; set; }
        public virtual DbSet<IssueStatus> IssueStatuses { get; set; }
        public virtual DbSet<IssueType> IssueTypes { get; set; }
        public virtual DbSet<Solution> Solutions { get; set; }
        public virtual DbSet<SolutionHistory> SolutionHistories { get; set; }
        public virtual DbSet<SolutionStatus> SolutionStatuses { get; set; }
        public virtual DbSet<Project> Projects { get; set; }
        public virtual DbSet<ProjectMilestone> ProjectMilestones { get; set; }
        public virtual DbSet<ProjectPicture> ProjectPictures { get; set; }
        public virtual DbSet<ProjectPreStartActual> ProjectPreStartActuals { get; set; }
        public virtual DbSet<ProjectPreStartMilestone> ProjectPreStartMilestones { get; set; }
        public virtual DbSet<ProjectReplan> ProjectReplans { get; set; }
        public virtual DbSet<ProjectReport> ProjectReports { get; set; }
        public virtual DbSet<ProjectUserTypeSchedule> ProjectUserTypeSchedules { get; set; }
        public virtual DbSet<UserTypeSchedulePattern> UserTypeSchedulePatterns { get; set; }
        public virtual DbSet<ProjectPortfolio> ProjectPortfolios { get; set; }
        public virtual DbSet<FinishDateEstimation> FinishDateEstimations { get; set; }
        public virtual DbSet<WeeklyFile> WeeklyFiles { get; set; }
        public virtual DbSet<WeeklyReport> WeeklyReports { get; set; }
        public virtual DbSet<WorkPackage> WorkPackages { get; set; }
        public virtual DbSet<WorkPackageBaseline> WorkPackageBaselines { get; set; }
        public virtual DbSet<WorkPackageWeeklyPlanProgress> WorkPackageWeeklyPlanProgress { get; set; }
        public virtual DbSet<WR_ChangeRequest> WR_ChangeRequests { get; set; }
        public virtual DbSet<WR_Comment> WR_Comments { get; set; }
        public virtual DbSet<WR_CriticalTask> WR_CriticalTasks { get; set; }
        public virtual DbSet<WR_EngineeringDocument> WR_EngineeringDocuments { get; set; }
        public virtual DbSet<WR_KPI> WR_KPIs { get; set; }
        public virtual DbSet<WR_Order> WR_Orders { get; set; }
        public virtual DbSet<WR_PaymentRequest> WR_PaymentRequests { get; set; }
        public virtual DbSet<WR_Problem> WR_Problems { get; set; }
        public virtual DbSet<WR_ProjectMilestone> WR_ProjectMilestones { get; set; }
        public virtual DbSet<WR_Risk> WR_Risks { get; set; }
        public virtual DbSet<WR_WeeklyProgressForecast> WR_WeeklyProgressForecasts { get; set; }
        public virtual DbSet<WR_WorkPackage> WR_WorkPackages { get; set; }
        public virtual DbSet<WR_Approved> WR_Approveds { get; set; }
        public virtual DbSet<WR_Progress> WR_Progresss { get; set; }
        public virtual DbSet<WellDrillPlan> WellDrillPlans { get; set; }
        public virtual DbSet<WellDrillProgress> WellDrillProgresses { get; set; }
        public virtual DbSet<WellMilestonePlan> WellMilestonePlans { get; set; }
        public virtual DbSet<WellMilestoneProgress> WellMilestoneProgresses { get; set; }
        public virtual DbSet<WellStatusReport> WellStatusReports { get; set; }
        public virtual DbSet<Casing> Casings { get; set; }
        public virtual DbSet<Hole> Holes { get; set; }
        public virtual DbSet<HoleType> HoleTypes { get; set; }
        public virtual DbSet<Reservoir> Reservoirs { get; set; }
        public virtual DbSet<Rig> Rigs { get; set; }
        public virtual DbSet<RigOwner> RigOwners { get; set; }
        public virtual DbSet<RigType> RigTypes { get; set; }
        public virtual DbSet<Well> Wells { get; set; }
        public virtual DbSet<WellDrillingStatusCategory> WellDrillingStatusCategories { get; set; }
        public virtual DbSet<WellDrillingStauts> WellDrillingStautses { get; set; }
        public virtual DbSet<WellHole> WellHoles { get; set; }
        public virtual DbSet<WellMilestone> WellMilestones { get; set; }
        public virtual DbSet<WellMilestoneType> WellMilestoneTypes { get; set; }
        public virtual DbSet<WellMilestoneTypeGroup> WellMilestoneTypeGroups { get; set; }
        public virtual DbSet<WellReservoir> WellReservoirs { get; set; }
        public virtual DbSet<WellRig> WellRigs { get; set; }
        public virtual DbSet<WellType> WellTypes { get; set; }
        public virtual DbSet<Invoice> Invoices { get; set; }
        public virtual DbSet<InvoiceDetail> InvoiceDetails { get; set; }
        public virtual DbSet<InvoiceTitle> InvoiceTitles { get; set; }
        public virtual DbSet<InvoiceType> InvoiceTypes { get; set; }

        /// <summary>
        /// EF calls this when the context is first configured, so the constructor must have read
        /// the connection string before then. The check is a case-sensitive prefix test:
        /// "Host=db;Database=pmis" goes to Npgsql, while "host=db" or "Server=.;Database=pmis" goes
        /// to SQL Server. Both branches use lazy-loading proxies, which require virtual navigation
        /// properties on the entities. Both also enable retry on failure, under which transactions
        /// a caller begins itself must run inside the context's execution strategy.
        /// </summary>
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {

            if (this.DatabaseConnectionString.StartsWith("Host="))
                optionsBuilder.UseLazyLoadingProxies().UseNpgsql(this.DatabaseConnectionString, options => options.EnableRetryOnFailure());
            else
                optionsBuilder.UseLazyLoadingProxies().UseSqlServer(this.DatabaseConnectionString, options => options.EnableRetryOnFailure());
        }


        /// <summary>
        /// The body is empty, so table, key and relationship mappings come only from EF conventions
        /// and attributes on the entity classes.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
        }

        /// <summary>
        /// Returns the static copy rather than this instance's field. It is null if no context has
        /// been constructed yet in this process.
        /// </summary>
        public static string GetConnection()
        {
            return DCS;
        }
    }
}
