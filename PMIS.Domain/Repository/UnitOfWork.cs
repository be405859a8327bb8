/*
 * Bundles data access for the PMIS domain behind one object. The constructor takes a single
 * PMISDBContext and builds a generic repository for each entity type, plus a set of specialised
 * repositories, all over that same context. Because the repositories share the context, anything
 * staged through any of them lands in one change tracker. Complete writes all of it with a single
 * SaveChanges call. A caller reads the repositories it needs from the get-only properties, stages
 * its changes, and then calls Complete once; Dispose ends the context and, with it, every
 * repository.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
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
using PMIS.Domain.Repository.Accounting;
using PMIS.Domain.Repository.Athuntication.User;
using PMIS.Domain.Repository.Athuntication.UserOperation;
using PMIS.Domain.Repository.Athuntication.UserProject;
using PMIS.Domain.Repository.Athuntication.UserRole;
using PMIS.Domain.Repository.Athuntication.UserSoftware;
using PMIS.Domain.Repository.BaseTable;
using PMIS.Domain.Repository.DataWarehouse;
using PMIS.Domain.Repository.Drill;
using PMIS.Domain.Repository.DrillBase;
using PMIS.Domain.Repository.Gallery;
using PMIS.Domain.Repository.Manual;
using PMIS.Domain.Repository.Problem;
using PMIS.Domain.Repository.ProjectInfo;
using PMIS.Domain.Repository.ProjectPortfolioInfo;
using PMIS.Domain.Repository.WeeklyReport;
using PMIS.Domain.Repository.WellMilestoneProgress;
using PMIS.Domain.Repository.WR_Comment;
using PMIS.Domain.Repository.WR_ProjectMilestone;
using PMIS.Domain.Repository.WR_WorkPackage;
using System;

namespace PMIS.Domain.Repository
{
    /// <summary>
    /// The unit of work holds no state beyond the context, the HTTP context accessor and the
    /// repository instances built in the constructor. Nothing is created lazily, so every
    /// repository is allocated as soon as a UnitOfWork is constructed, even if the caller only ever
    /// touches one of them.
    /// </summary>
    public class UnitOfWork : IUnitOfWork
    {
        /// <summary>
        /// This one context is shared by every repository below, and its change tracker is what
        /// actually groups the work. Pending adds, edits and removals from all repositories sit
        /// there until Complete saves them together.
        /// </summary>
        private readonly PMISDBContext _Context;
        /// <summary>
        /// The generic repositories never receive this accessor. It is stored only so it can be
        /// passed to the specialised repositories whose constructors take it as a second argument.
        /// </summary>
        private IHttpContextAccessor _httpContextAccessor;
        /// <summary>
        /// Neither argument is checked for null here. A null context would only surface later, when
        /// a repository or Complete first uses it.
        /// </summary>
        public UnitOfWork(PMISDBContext context, IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
            // Both fields are assigned before any repository is built, because every constructor
            // call below reads _Context and several read _httpContextAccessor. If these
            // assignments moved after those calls, the repositories would capture null instead of
            // the shared instances.
            _Context = context;
            // Athuntication
            RoleSoftwareMenus = new Repository<RoleSoftwareMenu>(_Context);
            // Every generic Repository<T> is handed the same context instance rather than a new
            // one. That is what lets a user row staged here and a project row staged through
            // Projects be saved by the same Complete call.
            Users = new Repository<User>(_Context);
            UserActivities = new Repository<UserActivity>(_Context);
            UserOperations = new Repository<UserOperation>(_Context);
            UserProjects = new Repository<UserProject>(_Context);
            UserRoles = new Repository<UserRole>(_Context);
            UserSoftwares = new Repository<UserSoftware>(_Context);
            // Each generic repository is constructed exactly once and then exposed through a
            // get-only property, so its instance never changes for the lifetime of this unit of
            // work.
            UserTokens = new Repository<UserToken>(_Context);

            // Athuntication - BaseTable
            RoleOperations = new Repository<RoleOperation>(_Context);
            // The authentication base-table repositories follow the same pattern as the user
            // repositories above: one generic repository per entity, all over _Context.
            Roles = new Repository<Role>(_Context);
            Softwares = new Repository<Software>(_Context);
            SoftwareForms = new Repository<SoftwareForm>(_Context);
            SoftwareMenus = new Repository<SoftwareMenu>(_Context);
            SoftwareMenuGroups = new Repository<SoftwareMenuGroup>(_Context);
            SoftwareOperations = new Repository<SoftwareOperation>(_Context);
            UserActivityTypes = new Repository<UserActivityType>(_Context);

            //BaseTable
            Areas = new Repository<Area>(_Context);
            // Every base-table lookup repository is built eagerly here, even ones a given request
            // never reads. That is cheap only as long as the Repository<T> constructor does no
            // work of its own beyond taking the context.
            Companies = new Repository<Company>(_Context);
            ProjectCompanies = new Repository<ProjectCompany>(_Context);
            Contractors = new Repository<Contractor>(_Context);
            CriticalTaskTypes = new Repository<CriticalTaskType>(_Context);
            Currencies = new Repository<Currency>(_Context);
            Departments = new Repository<Department>(_Context);
            ExecutorNOCs = new Repository<ExecutorNOC>(_Context);
            MCCompanies = new Repository<MCCompany>(_Context);
            MilestoneCategories = new Repository<MilestoneCategory>(_Context);
            MilestoneSubCategories = new Repository<MilestoneSubCategory>(_Context);
            MilestoneTypes = new Repository<MilestoneType>(_Context);
            OrderTypes = new Repository<OrderType>(_Context);
            PaymentTypes = new Repository<PaymentType>(_Context);
            PreStartMilestones = new Repository<PreStartMilestone>(_Context);
            // The property keeps its name exactly as spelled. Callers reach the repository through
            // this name, so changing it means changing every use as well.
            ProblemStatuss = new Repository<ProblemStatus>(_Context);
            ProblemTypes = new Repository<ProblemType>(_Context);
            ProductComponents = new Repository<ProductComponent>(_Context);
            ProjectTypes = new Repository<ProjectType>(_Context);
            RBSs = new Repository<RBS>(_Context);
            RiskConsequences = new Repository<RiskConsequence>(_Context);
            RiskProbablities = new Repository<RiskProbablity>(_Context);
            RiskStatuss = new Repository<RiskStatus>(_Context);
            RiskTypes = new Repository<RiskType>(_Context);
            Sections = new Repository<Section>(_Context);
            UserTypes = new Repository<UserType>(_Context);
            ReportPeriodTypes = new Repository<ReportPeriodType>(_Context);
            WorkPackageTypes = new Repository<WorkPackageType>(_Context);
            ProjectContractTypes = new Repository<ProjectContractType>(_Context);
            // PortalConfigs is grouped with the base tables and shares the same context. A
            // configuration change saved here is therefore committed together with any other
            // pending work on the next Complete.
            PortalConfigs = new Repository<PortalConfig>(_Context);

            // Data Warehouse
            ProjectPeriodActualProgress = new Repository<ProjectPeriodActualProgress>(_Context);
            // These data-warehouse properties have the same names as their entity types. In
            // Repository<ProjectPeriodPlanProgress> the name resolves to the type, while on the
            // left of the assignment it resolves to the property, so both uses compile side by
            // side.
            ProjectPeriodPlanProgress = new Repository<ProjectPeriodPlanProgress>(_Context);
            // The property, the entity type and the repository class all keep the spelling
            // WellDrillingProgess. References to any of them must use that exact spelling.
            WellDrillingProgess = new Repository<WellDrillingProgess>(_Context);
            // Manual
            Manuals = new Repository<Entities.Manual.Manual>(_Context);
            // The entity on the line above is written Entities.Manual.Manual because, inside
            // PMIS.Domain.Repository, the bare name Manual first finds the sibling namespace
            // PMIS.Domain.Repository.Manual rather than the imported entity. The same lookup rule
            // forces the qualified names for WeeklyReport, WR_Comment, WR_ProjectMilestone,
            // WR_WorkPackage and WellMilestoneProgress further down.
            ManualTypes = new Repository<ManualType>(_Context);

            // Menu
            PanelMenus = new Repository<PanelMenu>(_Context);
            // Gallery
            WorkEnvelopes = new Repository<WorkEnvelope>(_Context);
            // The doubled s in the property name is kept as is, next to the entity type
            // ProjectProgressImages. The matching specialised repository further down is named
            // ProjectProgressImageExtend, without the s.
            ProjectProgressImagess = new Repository<ProjectProgressImages>(_Context);

            // Problem
            Issues = new Repository<Issue>(_Context);
            // The problem-tracking repositories are lookup and record tables for issues and
            // solutions. All of them share _Context like the rest.
            IssueCategories = new Repository<IssueCategory>(_Context);
            IssuePriorities = new Repository<IssuePriority>(_Context);
            IssueStatuses = new Repository<IssueStatus>(_Context);
            IssueTypes = new Repository<IssueType>(_Context);
            Solutions = new Repository<Solution>(_Context);
            SolutionHistories = new Repository<SolutionHistory>(_Context);
            // SolutionHistories here is a plain generic repository. SolutionHistoryExtend, built
            // below, is a separate object that additionally receives the HTTP context accessor.
            SolutionStatuses = new Repository<SolutionStatus>(_Context);

            //Project
            Projects = new Repository<Project>(_Context);
            // The project-info repositories cover projects and their milestones, baselines,
            // replans and schedules. Several of them also have a specialised counterpart built in
            // the specialised-repository section below.
            ProjectMilestones = new Repository<ProjectMilestone>(_Context);
            ProjectPictures = new Repository<ProjectPicture>(_Context);
            ProjectPreStartActuals = new Repository<ProjectPreStartActual>(_Context);
            ProjectPreStartMilestones = new Repository<ProjectPreStartMilestone>(_Context);
            ProjectReplans = new Repository<ProjectReplan>(_Context);
            ProjectReports = new Repository<ProjectReport>(_Context);
            ProjectUserTypeSchedules = new Repository<ProjectUserTypeSchedule>(_Context);
            WorkPackages = new Repository<WorkPackage>(_Context);
            WorkPackageBaselines = new Repository<WorkPackageBaseline>(_Context);
            MilestoneBaselines = new Repository<MilestoneBaseline>(_Context);
            // ProjectPortfolios is created here as a generic repository, and
            // ProjectPortfolioExtend is created later as a separate specialised one. Both wrap the
            // same context.
            ProjectPortfolios = new Repository<ProjectPortfolio>(_Context);

            //Weekly Report
            FinishDateEstimations = new Repository<FinishDateEstimation>(_Context);
            WeeklyFiles = new Repository<WeeklyFile>(_Context);
            // WeeklyReport needs the Entities.WeeklyReport prefix because
            // PMIS.Domain.Repository.WeeklyReport is a namespace. Written bare, the name would
            // resolve to that namespace and the line would not compile.
            WeeklyReports = new Repository<Entities.WeeklyReport.WeeklyReport>(_Context);
            // This entity lives in the ProjectInfo entity namespace even though it is grouped with
            // the weekly-report repositories. Its full path is written out explicitly.
            WorkPackageWeeklyPlanProgresss = new Repository<Entities.ProjectInfo.WorkPackageWeeklyPlanProgress>(_Context);
            WR_ChangeRequests = new Repository<WR_ChangeRequest>(_Context);
            WR_Comments = new Repository<Entities.WeeklyReport.WR_Comment>(_Context);
            WR_CriticalTasks = new Repository<WR_CriticalTask>(_Context);
            WR_EngineeringDocuments = new Repository<WR_EngineeringDocument>(_Context);
            WR_KPIs = new Repository<WR_KPI>(_Context);
            WR_Orders = new Repository<WR_Order>(_Context);
            WR_PaymentRequests = new Repository<WR_PaymentRequest>(_Context);
            WR_Problems = new Repository<WR_Problem>(_Context);
            // WR_ProjectMilestone and WR_WorkPackage below are qualified for the same reason as
            // WR_Comment above: PMIS.Domain.Repository contains namespaces with those exact names.
            WR_ProjectMilestones = new Repository<Entities.WeeklyReport.WR_ProjectMilestone>(_Context);
            WR_Risks = new Repository<WR_Risk>(_Context);
            WR_WeeklyProgressForecasts = new Repository<WR_WeeklyProgressForecast>(_Context);
            WR_WorkPackages = new Repository<Entities.WeeklyReport.WR_WorkPackage>(_Context);
            WR_Approveds = new Repository<WR_Approved>(_Context);
            // The weekly-report repositories end here. All of them share _Context, so a weekly
            // report and its child WR_ records staged together are committed by one SaveChanges.
            WR_Progresss = new Repository<WR_Progress>(_Context);

            //Drill
            WellDrillPlans = new Repository<WellDrillPlan>(_Context);
            WellDrillProgresses = new Repository<WellDrillProgress>(_Context);
            WellMilestonePlans = new Repository<WellMilestonePlan>(_Context);
            // Entities.Drill.WellMilestoneProgress is qualified because the namespace
            // PMIS.Domain.Repository.WellMilestoneProgress is imported and nested under this
            // class's namespace. That namespace shadows the entity name.
            WellMilestoneProgresses = new Repository<Entities.Drill.WellMilestoneProgress>(_Context);
            WellStatusReports = new Repository<WellStatusReport>(_Context);

            //Drill Base
            Casings = new Repository<Casing>(_Context);
            Holes = new Repository<Hole>(_Context);
            HoleTypes = new Repository<HoleType>(_Context);
            Reservoirs = new Repository<Reservoir>(_Context);
            Rigs = new Repository<Rig>(_Context);
            RigOwners = new Repository<RigOwner>(_Context);
            RigTypes = new Repository<RigType>(_Context);
            Wells = new Repository<Well>(_Context);
            WellDrillingStatusCategories = new Repository<WellDrillingStatusCategory>(_Context);
            // WellDrillingStauts and its property keep their spelling as declared. Any new
            // reference has to use the same spelling to compile.
            WellDrillingStautses = new Repository<WellDrillingStauts>(_Context);
            WellHoles = new Repository<WellHole>(_Context);
            WellMilestones = new Repository<WellMilestone>(_Context);
            WellReservoirs = new Repository<WellReservoir>(_Context);
            WellMilestoneTypes = new Repository<WellMilestoneType>(_Context);
            WellMilestoneTypeGroups = new Repository<WellMilestoneTypeGroup>(_Context);
            WellRigs = new Repository<WellRig>(_Context);
            WellTypes = new Repository<WellType>(_Context);

            //Accounting
            Invoices = new Repository<Invoice>(_Context);
            // The accounting repositories for invoices, their details, titles and types share the
            // context. An invoice and its detail rows added in one request are therefore saved
            // atomically by the same SaveChanges.
            InvoiceDetails = new Repository<InvoiceDetail>(_Context);
            InvoiceTitles = new Repository<InvoiceTitle>(_Context);
            InvoiceTypes = new Repository<InvoiceType>(_Context);

            // Create ExEntity
            ProjectExtend = new RepositoryProject(_Context);
            // Each specialised repository is a separate object from the generic one for the same
            // entity, for example ProjectExtend alongside Projects. Both wrap _Context, so work
            // staged through either is committed by the same Complete call.
            ProjectPortfolioExtend = new RepositoryProjectPortfolio(_Context);
            ProjectReplanExtend = new RepositoryProjectReplan(_Context);
            ProjectUserTypeScheduleExtend = new RepositoryProjectUserTypeSchedule(_Context);
            WeeklyReportExtend = new RepositoryWeeklyReport(_Context);
            // Only eight specialised repositories take the HTTP context accessor: this one,
            // WR_ProjectMilestone, WR_Comment, SolutionHistory, WellDrillProgress,
            // WellStatusReport, WellMilestoneProgress and User. The rest receive the context
            // alone.
            WR_WorkPackageExtend = new RepositoryWR_WorkPackage(_Context,_httpContextAccessor);
            WR_ProjectMilestoneExtend = new RepositoryWR_ProjectMilestone(_Context,_httpContextAccessor);
            WorkPackageExtend = new RepositoryWorkPackage(_Context);
            WorkPackageBaselineExtend = new RepositoryWorkPackageBaseline(_Context);
            MilestoneBaselineExtend = new RepositoryMilestoneBaseline(_Context);
            WR_CommentExtend = new RepositoryWR_Comment(_Context,_httpContextAccessor);
            ReportPeriodTypeExtend = new RepositoryReportPeriodType(_Context);
            IssueExtend = new RepositoryIssue(_Context);
            SolutionExtend = new RepositorySolution(_Context);
            // SolutionHistoryExtend takes the accessor, while the Solution and Issue specialised
            // repositories just above do not.
            SolutionHistoryExtend = new RepositorySolutionHistory(_Context, _httpContextAccessor);
            ProjectPeriodActualProgressExtend = new RepositoryProjectPeriodActualProgress(_Context);
            ProjectPeriodPlanProgressExtend = new RepositoryProjectPeriodPlanProgress(_Context);
            ProjectReportExtend = new RepositoryProjectReport(_Context);
            WorkPackageWeeklyPlanProgressExtend = new RepositoryWorkPackageWeeklyPlanProgress(_Context);
            MilestoneSubCategoryExtend = new RepositoryMilestoneSubCategory(_Context);
            MilestoneTypeExtend = new RepositoryMilestoneType(_Context);
            ProjectMilestoneExtend = new RepositoryProjectMilestone(_Context);
            WellExtend = new RepositoryWell(_Context);
            WellHoleExtend = new RepositoryWellHole(_Context);
            WellMilestoneExtend = new RepositoryWellMilestone(_Context);
            WellReservoirExtend = new RepositoryWellReservoir(_Context);
            WellDrillPlanExtend = new RepositoryWellDrillPlan(_Context);
            WellMilestonePlanExtend = new RepositoryWellMilestonePlan(_Context);
            // Three consecutive drill repositories receive the accessor: drill progress, status
            // report and milestone progress. The drill plan and milestone plan repositories just
            // above are built with the context only.
            WellDrillProgressExtend = new RepositoryWellDrillProgress(_Context, _httpContextAccessor);
            WellStatusReportExtend = new RepositoryWellStatusReport(_Context, _httpContextAccessor);
            WellMilestoneProgressExtend = new RepositoryWellMilestoneProgress(_Context, _httpContextAccessor);
            ManualExtend = new RepositoryManual(_Context);
            WellMilestoneTypeExtend = new RepositoryWellMilestoneType(_Context);
            ProjectProgressImageExtend = new RepositoryProjectProgressImages(_Context);
            WellDrillingProgessExtend = new RepositoryWellDrillingProgess(_Context);
            InvoiceExtend = new RepositoryInvoice(_Context);
            // Invoice and invoice-detail specialised repositories share the same context as the
            // generic Invoices and InvoiceDetails repositories. Mixing calls between the two kinds
            // still results in a single save.
            InvoiceDetailExtend = new RepositoryInvoiceDetail(_Context);

            // Create ExEntity
            UserExtend = new RepositoryUser(_Context, _httpContextAccessor);
            // The user-related specialised repositories come from the Repository.Athuntication
            // namespaces imported at the top. That is why only the role and software ones below
            // need written-out namespace paths.
            UserProjectExtend = new RepositoryUserProject(_Context);
            UserSoftwareExtend = new RepositoryUserSoftware(_Context);
            UserOperationExtend = new RepositoryUserOperation(_Context);
            // No using directive imports the Repository.Athuntication.AthunticationBaseTable
            // namespaces. RoleOperation also already names the imported entity type, so the
            // namespace path is spelled out from Athuntication to reach the repository class.
            RoleOperationExtend = new Athuntication.AthunticationBaseTable.RoleOperation.RepositoryRoleOperation(_Context);
            UserRoleExtend = new RepositoryUserRole(_Context);
            RoleExtend = new Athuntication.AthunticationBaseTable.Role.RepositoryRole(_Context);
            SoftwareMenuExtend = new Athuntication.AthunticationBaseTable.SoftwareMenu.RepositorySoftwareMenu(_Context);
            SoftwareMenuGroupExtend = new Athuntication.AthunticationBaseTable.SoftwareMenuGroup.RepositorySoftwareMenuGroup(_Context);
            SoftwareFormExtend = new Athuntication.AthunticationBaseTable.SoftwareForm.RepositorySoftwareForm(_Context);
            // This is the last repository created. After the constructor returns, every property
            // of this class refers to a fully constructed repository over the one shared context.
            SoftwareOperationExtend = new Athuntication.AthunticationBaseTable.SoftwareOperation.RepositorySoftwareOperation(_Context);
        }

        #region Athuntication
        /// <summary>
        /// All properties below are get-only and set only in the constructor. No caller can replace
        /// a repository, and each call returns the same instance.
        /// </summary>
        public IRepository<RoleSoftwareMenu> RoleSoftwareMenus { get; }
        public IRepository<User> Users { get; }
        public IRepository<UserActivity> UserActivities { get; }
        public IRepository<UserOperation> UserOperations { get; }
        public IRepository<UserProject> UserProjects { get; }
        public IRepository<UserRole> UserRoles { get; }
        public IRepository<UserSoftware> UserSoftwares { get; }
        public IRepository<UserToken> UserTokens { get; }
        public IRepository<RoleOperation> RoleOperations { get; }
        public IRepository<Role> Roles { get; }
        public IRepository<Software> Softwares { get; }
        public IRepository<SoftwareForm> SoftwareForms { get; }
        public IRepository<SoftwareMenu> SoftwareMenus { get; }
        public IRepository<SoftwareMenuGroup> SoftwareMenuGroups { get; }
        public IRepository<SoftwareOperation> SoftwareOperations { get; }
        public IRepository<UserActivityType> UserActivityTypes { get; }
        #endregion

        #region Base Table
        /// <summary>
        /// The base-table properties mirror the constructor's assignments in the same order. This
        /// makes it easy to check that every declared repository is actually created.
        /// </summary>
        public IRepository<Area> Areas { get; }
        public IRepository<Company> Companies { get; }
        public IRepository<ProjectCompany> ProjectCompanies { get; }
        public IRepository<Contractor> Contractors { get; }
        public IRepository<CriticalTaskType> CriticalTaskTypes { get; }
        public IRepository<Currency> Currencies { get; }
        public IRepository<Department> Departments { get; }
        public IRepository<ExecutorNOC> ExecutorNOCs { get; }
        public IRepository<MCCompany> MCCompanies { get; }
        public IRepository<MilestoneCategory> MilestoneCategories { get; }
        public IRepository<MilestoneSubCategory> MilestoneSubCategories { get; }
        public IRepository<MilestoneType> MilestoneTypes { get; }
        public IRepository<OrderType> OrderTypes { get; }
        public IRepository<PaymentType> PaymentTypes { get; }
        public IRepository<PreStartMilestone> PreStartMilestones { get; }
        public IRepository<ProblemStatus> ProblemStatuss { get; }
        public IRepository<ProblemType> ProblemTypes { get; }
        public IRepository<ProductComponent> ProductComponents { get; }
        public IRepository<ProjectType> ProjectTypes { get; }
        public IRepository<RBS> RBSs { get; }
        public IRepository<RiskConsequence> RiskConsequences { get; }
        public IRepository<RiskProbablity> RiskProbablities { get; }
        public IRepository<RiskStatus> RiskStatuss { get; }
        public IRepository<RiskType> RiskTypes { get; }
        public IRepository<Section> Sections { get; }
        public IRepository<UserType> UserTypes { get; }
        public IRepository<ReportPeriodType> ReportPeriodTypes { get; }
        public IRepository<WorkPackageType> WorkPackageTypes { get; }
        public IRepository<ProjectContractType> ProjectContractTypes { get; }
        public IRepository<PortalConfig> PortalConfigs { get; }
        #endregion

        #region Data Warehouse
        /// <summary>
        /// These two properties share their names with their entity types, as explained at their
        /// assignments. Inside this class, the bare names refer to the properties when they are
        /// used as values.
        /// </summary>
        public IRepository<ProjectPeriodActualProgress> ProjectPeriodActualProgress { get; }
        public IRepository<ProjectPeriodPlanProgress> ProjectPeriodPlanProgress { get; }
        public IRepository<WellDrillingProgess> WellDrillingProgess { get; }

        #endregion

        #region Manual
        /// <summary>
        /// The return type carries the Entities.Manual qualification for the same name-lookup
        /// reason as in the constructor.
        /// </summary>
        public IRepository<Entities.Manual.Manual> Manuals { get; }
        public IRepository<ManualType> ManualTypes { get; }
        #endregion

        #region Menu
        /// <summary>
        /// PanelMenus is the only repository in the Menu group.
        /// </summary>
        public IRepository<PanelMenu> PanelMenus { get; }
        #endregion

        #region Gallery
        public IRepository<WorkEnvelope> WorkEnvelopes { get; }
        /// <summary>
        /// The property name ends in a double s and differs from the entity name only by that
        /// letter.
        /// </summary>
        public IRepository<ProjectProgressImages> ProjectProgressImagess { get; }
        #endregion

        #region Problem
        /// <summary>
        /// These properties expose the problem repositories assigned in the constructor, in the
        /// same order.
        /// </summary>
        public IRepository<Issue> Issues { get; }
        public IRepository<IssueCategory> IssueCategories { get; }
        public IRepository<IssuePriority> IssuePriorities { get; }
        public IRepository<IssueStatus> IssueStatuses { get; }
        public IRepository<IssueType> IssueTypes { get; }
        public IRepository<Solution> Solutions { get; }
        public IRepository<SolutionHistory> SolutionHistories { get; }
        public IRepository<SolutionStatus> SolutionStatuses { get; }
        #endregion

        #region Project Info
        /// <summary>
        /// These properties expose the project-info repositories. Work staged through them joins
        /// the shared change tracker like every other repository.
        /// </summary>
        public IRepository<Project> Projects { get; }
        public IRepository<ProjectMilestone> ProjectMilestones { get; }
        public IRepository<ProjectPicture> ProjectPictures { get; }
        public IRepository<ProjectPreStartActual> ProjectPreStartActuals { get; }
        public IRepository<ProjectPreStartMilestone> ProjectPreStartMilestones { get; }
        public IRepository<ProjectReplan> ProjectReplans { get; }
        public IRepository<ProjectReport> ProjectReports { get; }
        public IRepository<ProjectUserTypeSchedule> ProjectUserTypeSchedules { get; }
        public IRepository<WorkPackage> WorkPackages { get; }
        public IRepository<WorkPackageBaseline> WorkPackageBaselines { get; }
        public IRepository<MilestoneBaseline> MilestoneBaselines { get; }
        public IRepository<ProjectPortfolio> ProjectPortfolios { get; }
        #endregion

        #region Weekly Report
        public IRepository<FinishDateEstimation> FinishDateEstimations { get; }
        public IRepository<WeeklyFile> WeeklyFiles { get; }
        public IRepository<Entities.WeeklyReport.WeeklyReport> WeeklyReports { get; }
        /// <summary>
        /// The element type is qualified with Entities.ProjectInfo, matching the assignment in the
        /// constructor.
        /// </summary>
        public IRepository<Entities.ProjectInfo.WorkPackageWeeklyPlanProgress> WorkPackageWeeklyPlanProgresss { get; }
        public IRepository<WR_ChangeRequest> WR_ChangeRequests { get; }
        public IRepository<Entities.WeeklyReport.WR_Comment> WR_Comments { get; }
        public IRepository<WR_CriticalTask> WR_CriticalTasks { get; }
        public IRepository<WR_EngineeringDocument> WR_EngineeringDocuments { get; }
        public IRepository<WR_KPI> WR_KPIs { get; }
        public IRepository<WR_Order> WR_Orders { get; }
        public IRepository<WR_PaymentRequest> WR_PaymentRequests { get; }
        public IRepository<WR_Problem> WR_Problems { get; }
        public IRepository<Entities.WeeklyReport.WR_ProjectMilestone> WR_ProjectMilestones { get; }
        public IRepository<WR_Risk> WR_Risks { get; }
        public IRepository<WR_WeeklyProgressForecast> WR_WeeklyProgressForecasts { get; }
        public IRepository<Entities.WeeklyReport.WR_WorkPackage> WR_WorkPackages { get; }
        public IRepository<WR_Approved> WR_Approveds { get; }
        public IRepository<WR_Progress> WR_Progresss { get; }
        #endregion

        #region Drill
        /// <summary>
        /// These properties expose the drill plan and progress repositories.
        /// WellMilestoneProgresses needs its Entities.Drill prefix because of the
        /// WellMilestoneProgress namespace.
        /// </summary>
        public IRepository<WellDrillPlan> WellDrillPlans { get; }
        public IRepository<WellDrillProgress> WellDrillProgresses { get; }
        public IRepository<WellMilestonePlan> WellMilestonePlans { get; }
        public IRepository<Entities.Drill.WellMilestoneProgress> WellMilestoneProgresses { get; }
        public IRepository<WellStatusReport> WellStatusReports { get; }
        #endregion

        #region Drill Base
        /// <summary>
        /// These properties expose the drill base-table repositories assigned in the constructor.
        /// </summary>
        public IRepository<Casing> Casings { get; }
        public IRepository<Hole> Holes { get; }
        public IRepository<HoleType> HoleTypes { get; }
        public IRepository<Reservoir> Reservoirs { get; }
        public IRepository<Rig> Rigs { get; }
        public IRepository<RigOwner> RigOwners { get; }
        public IRepository<RigType> RigTypes { get; }
        public IRepository<Well> Wells { get; }
        public IRepository<WellDrillingStatusCategory> WellDrillingStatusCategories { get; }
        public IRepository<WellDrillingStauts> WellDrillingStautses { get; }
        public IRepository<WellHole> WellHoles { get; }
        public IRepository<WellMilestone> WellMilestones { get; }
        public IRepository<WellReservoir> WellReservoirs { get; }
        public IRepository<WellMilestoneType> WellMilestoneTypes { get; }
        public IRepository<WellMilestoneTypeGroup> WellMilestoneTypeGroups { get; }
        public IRepository<WellRig> WellRigs { get; }
        public IRepository<WellType> WellTypes { get; }
        #endregion

        #region Accounting
        /// <summary>
        /// These properties expose the accounting repositories. Their specialised counterparts,
        /// InvoiceExtend and InvoiceDetailExtend, are declared below.
        /// </summary>
        public IRepository<Invoice> Invoices { get; }
        public IRepository<InvoiceDetail> InvoiceDetails { get; }
        public IRepository<InvoiceTitle> InvoiceTitles { get; }
        public IRepository<InvoiceType> InvoiceTypes { get; }
        #endregion

        #region ExEntity
        /// <summary>
        /// Specialised repositories are typed by their own interfaces rather than
        /// IRepository&lt;T&gt;, so their extra members are visible to callers through these
        /// properties.
        /// </summary>
        public IRepositoryWeeklyReport WeeklyReportExtend { get; }
        public IRepositoryWR_WorkPackage WR_WorkPackageExtend { get; }
        public IRepositoryWR_ProjectMilestone WR_ProjectMilestoneExtend { get; }
        public IRepositoryWorkPackage WorkPackageExtend { get; }
        public IRepositoryWorkPackageBaseline WorkPackageBaselineExtend { get; }
        public IRepositoryMilestoneBaseline MilestoneBaselineExtend { get; }
        public IRepositoryWR_Comment WR_CommentExtend { get; }
        public IRepositoryProject ProjectExtend { get; }
        public IRepositoryProjectPortfolio ProjectPortfolioExtend { get; }
        public IRepositoryProjectReplan ProjectReplanExtend { get; }
        public IRepositoryProjectUserTypeSchedule ProjectUserTypeScheduleExtend { get; }
        public IRepositoryReportPeriodType ReportPeriodTypeExtend { get; }
        public IRepositoryIssue IssueExtend { get; }
        public IRepositorySolution SolutionExtend { get; }
        public IRepositorySolutionHistory SolutionHistoryExtend { get; }
        public IRepositoryProjectPeriodActualProgress ProjectPeriodActualProgressExtend { get; }
        public IRepositoryProjectPeriodPlanProgress ProjectPeriodPlanProgressExtend { get; }
        public IRepositoryProjectReport ProjectReportExtend { get; }
        public IRepositoryWorkPackageWeeklyPlanProgress WorkPackageWeeklyPlanProgressExtend { get; }
        public IRepositoryMilestoneSubCategory MilestoneSubCategoryExtend { get; }
        public IRepositoryMilestoneType MilestoneTypeExtend { get; }
        public IRepositoryProjectMilestone ProjectMilestoneExtend { get; }
        public IRepositoryWell WellExtend { get; }
        public IRepositoryWellHole WellHoleExtend { get; }
        public IRepositoryWellMilestone WellMilestoneExtend { get; }
        public IRepositoryWellReservoir WellReservoirExtend { get; }
        public IRepositoryWellDrillPlan WellDrillPlanExtend { get; }
        public IRepositoryWellMilestonePlan WellMilestonePlanExtend { get; }
        public IRepositoryWellDrillProgress WellDrillProgressExtend { get; }
        public IRepositoryWellStatusReport WellStatusReportExtend { get; }
        public IRepositoryWellMilestoneProgress WellMilestoneProgressExtend { get; }
        public IRepositoryManual ManualExtend { get; }
        public IRepositoryWellMilestoneType WellMilestoneTypeExtend { get; }
        public IRepositoryProjectProgressImages ProjectProgressImageExtend { get; }

        /// <summary>
        /// The spelling WellDrillingProgess is used consistently here, in the interface and in the
        /// class name.
        /// </summary>
        public IRepositoryWellDrillingProgess WellDrillingProgessExtend { get; }

        /// <summary>
        /// Typed as IRepositoryInvoice, this repository is a different object from the generic
        /// Invoices repository but uses the same context.
        /// </summary>
        public IRepositoryInvoice InvoiceExtend { get; }

        /// <summary>
        /// This property has the same relationship to InvoiceDetails as InvoiceExtend has to
        /// Invoices.
        /// </summary>
        public IRepositoryInvoiceDetail InvoiceDetailExtend { get; }
        #endregion

        #region ExEntity
        //User
        public Athuntication.User.IRepositoryUser UserExtend { get; }

        /// <summary>
        /// The user-related specialised repository interfaces are reached through imported
        /// namespaces, so no qualification is needed here.
        /// </summary>
        public IRepositoryUserProject UserProjectExtend { get; }

        public IRepositoryUserRole UserRoleExtend { get; }

        public IRepositoryUserSoftware UserSoftwareExtend { get; }

        public IRepositoryUserOperation UserOperationExtend { get; }

        /// <summary>
        /// These role and software repository interfaces are written with their full namespace
        /// paths, matching the constructor, because those namespaces are not imported.
        /// </summary>
        public Athuntication.AthunticationBaseTable.RoleOperation.IRepositoryRoleOperation RoleOperationExtend { get; }

        public Athuntication.AthunticationBaseTable.Role.IRepositoryRole RoleExtend { get; }

        public Athuntication.AthunticationBaseTable.SoftwareMenu.IRepositorySoftwareMenu SoftwareMenuExtend { get; }

        public Athuntication.AthunticationBaseTable.SoftwareMenuGroup.IRepositorySoftwareMenuGroup SoftwareMenuGroupExtend { get; }

        public Athuntication.AthunticationBaseTable.SoftwareForm.IRepositorySoftwareForm SoftwareFormExtend { get; }

        /// <summary>
        /// This is the last property. The two ExEntity regions together list every specialised
        /// repository built in the constructor.
        /// </summary>
        public Athuntication.AthunticationBaseTable.SoftwareOperation.IRepositorySoftwareOperation SoftwareOperationExtend { get; }
        #endregion

        /// <summary>
        /// Saves every pending change in the shared context, from all repositories, in one
        /// SaveChanges call and returns EF Core's count of state entries written. For example, one
        /// added user plus two modified projects returns 3. With AutoDetect true, SaveChanges first
        /// scans tracked entities for edited properties. With false, only changes the tracker
        /// already knows about are written, such as adds, removals, explicit updates or earlier
        /// detections.
        /// </summary>
        public int Complete(bool AutoDetect = true)
        {
            try
            {
                // The flag stays as set after this call. Complete(false) therefore leaves
                // automatic change detection off for later queries, adds and saves on this context
                // until a subsequent Complete(true) turns it back on.
                _Context.ChangeTracker.AutoDetectChangesEnabled = AutoDetect;
                return _Context.SaveChanges();
            }
            catch (Exception er)
            {
                var st = new System.Diagnostics.StackTrace();
                var sf = st.GetFrame(1);
                var MethodName = sf.GetMethod().Name;
                return 0;
            }
        }

        /// <summary>
        /// Disposes the context every repository here holds. After this, none of the repositories,
        /// nor Complete, can query or save through this unit of work.
        /// </summary>
        public void Dispose()
        {
            _Context.Dispose();
        }
    }
}
