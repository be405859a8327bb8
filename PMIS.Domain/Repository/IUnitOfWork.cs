/*
 * Gathers the data-access objects the domain layer uses behind one disposable interface. Each
 * entity set is reached through a get-only property typed IRepository<T>, grouped by area. The
 * Extend properties expose specialised interfaces such as IRepositoryInvoice, IRepositoryWell or
 * IRepositoryUser, whose members return view models, combo lists, entities or computed strings.
 * Both kinds come from the same instance, so one IUnitOfWork gives generic and specialised access
 * side by side. Complete is its only method.
 */
using System;
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.Athuntication.AthunticationBaseTable;
using PMIS.Domain.Entities.BaseTable;
using PMIS.Domain.Entities.DataWarehouse;
using PMIS.Domain.Entities.Manual;
using PMIS.Domain.Entities.Menu;
using PMIS.Domain.Repository.ProjectInfo;
using PMIS.Domain.Entities.Problem;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Domain.Repository.Problem;
using PMIS.Domain.Repository.ProjectPortfolioInfo;
using PMIS.Domain.Repository.WeeklyReport;
using PMIS.Domain.Repository.WR_ProjectMilestone;
using WR_ProjectMilestoneEntity = PMIS.Domain.Entities.WeeklyReport.WR_ProjectMilestone;
using WR_PaymentRequestEntity = PMIS.Domain.Entities.WeeklyReport.WR_PaymentRequest;
using WR_WorkPackageEntity = PMIS.Domain.Entities.WeeklyReport.WR_WorkPackage;
using WeeklyReportEntity = PMIS.Domain.Entities.WeeklyReport.WeeklyReport;
using PMIS.Domain.Entities.WeeklyReport;
using PMIS.Domain.Repository.WR_WorkPackage;
using PMIS.Domain.Repository.WR_Comment;
using PMIS.Domain.Repository.Drill;
using PMIS.Domain.Repository.DrillBase;
using PMIS.Domain.Repository.WellMilestoneProgress;
using PMIS.Domain.Repository.Manual;
using PMIS.Domain.Entities.DrillBase;
using PMIS.Domain.Entities.Drill;
using PMIS.Domain.Repository.Gallery;
using PMIS.Domain.Entities.Gallery;
using PMIS.Domain.Repository.DataWarehouse;
using PMIS.Domain.Repository.Accounting;
using PMIS.Domain.Repository.BaseTable;
using PMIS.Domain.Entities.Accounting;

namespace PMIS.Domain.Repository
{
    /// <summary>
    /// Extends IDisposable, so Dispose is part of the contract and an instance can be scoped in a
    /// using statement. Every property is get-only here, so code that uses the interface can read
    /// the repositories but cannot replace them.
    /// </summary>
    public interface IUnitOfWork : IDisposable
    {
        #region Athuntication Section

        /// <summary>
        /// Covers users, roles, software, menus and operations. Link entities such as UserRole,
        /// UserProject, UserSoftware and RoleOperation get their own sets beside the main tables.
        /// </summary>
        IRepository<RoleSoftwareMenu> RoleSoftwareMenus { get; }

        IRepository<User> Users { get; }

        IRepository<UserActivity> UserActivities { get; }

        IRepository<UserOperation> UserOperations { get; }

        IRepository<UserProject> UserProjects { get; }

        IRepository<UserRole> UserRoles { get; }

        IRepository<UserSoftware> UserSoftwares { get; }

        /// <summary>
        /// UserToken sits in Entities.User, which no using directive above imports, so it is
        /// written relative to PMIS.Domain.
        /// </summary>
        IRepository<Entities.User.UserToken> UserTokens { get; }

        IRepository<RoleOperation> RoleOperations { get; }

        /// <summary>
        /// These are spelled with their entity namespace. RoleExtend, SoftwareFormExtend and
        /// SoftwareMenuExtend return view-model classes with the same names from the Infrastructure
        /// namespaces, which are different types.
        /// </summary>
        IRepository<Entities.Athuntication.AthunticationBaseTable.Role> Roles { get; }

        IRepository<Entities.Athuntication.AthunticationBaseTable.Software> Softwares { get; }

        IRepository<Entities.Athuntication.AthunticationBaseTable.SoftwareForm> SoftwareForms { get; }

        IRepository<Entities.Athuntication.AthunticationBaseTable.SoftwareMenu> SoftwareMenus { get; }

        IRepository<SoftwareMenuGroup> SoftwareMenuGroups { get; }

        IRepository<SoftwareOperation> SoftwareOperations { get; }

        IRepository<UserActivityType> UserActivityTypes { get; }

        #endregion

        #region Base_Table

        /// <summary>
        /// Holds lookup tables. MilestoneSubCategoryExtend and MilestoneTypeExtend return
        /// view-model classes with the same names from Infrastructure.ViewModels.BaseTable, so the
        /// entities here are written as Entities.BaseTable.X.
        /// </summary>
        IRepository<Entities.BaseTable.Area> Areas { get; }

        IRepository<Company> Companies { get; }

        IRepository<ProjectCompany> ProjectCompanies { get; }

        IRepository<Entities.BaseTable.Contractor> Contractors { get; }

        IRepository<Entities.BaseTable.CriticalTaskType> CriticalTaskTypes { get; }

        IRepository<Entities.BaseTable.Currency> Currencies { get; }

        IRepository<Entities.BaseTable.Department> Departments { get; }

        IRepository<Entities.BaseTable.ExecutorNOC> ExecutorNOCs { get; }

        IRepository<Entities.BaseTable.MCCompany> MCCompanies { get; }

        IRepository<Entities.BaseTable.MilestoneCategory> MilestoneCategories { get; }

        IRepository<Entities.BaseTable.MilestoneSubCategory> MilestoneSubCategories { get; }

        IRepository<Entities.BaseTable.MilestoneType> MilestoneTypes { get; }

        IRepository<Entities.BaseTable.OrderType> OrderTypes { get; }

        IRepository<Entities.BaseTable.PaymentType> PaymentTypes { get; }

        IRepository<PreStartMilestone> PreStartMilestones { get; }

        IRepository<ProblemStatus> ProblemStatuss { get; }

        IRepository<Entities.BaseTable.ProblemType> ProblemTypes { get; }

        IRepository<Entities.BaseTable.ProductComponent> ProductComponents { get; }

        IRepository<ProjectType> ProjectTypes { get; }

        IRepository<RBS> RBSs { get; }

        IRepository<Entities.BaseTable.RiskConsequence> RiskConsequences { get; }

        IRepository<Entities.BaseTable.RiskProbablity> RiskProbablities { get; }

        IRepository<Entities.BaseTable.RiskStatus> RiskStatuss { get; }

        IRepository<Entities.BaseTable.RiskType> RiskTypes { get; }

        IRepository<Entities.BaseTable.Section> Sections { get; }

        /// <summary>
        /// Listed with the base tables, though its type comes from the authentication entity
        /// namespace.
        /// </summary>
        IRepository<Entities.Athuntication.AthunticationBaseTable.UserType> UserTypes { get; }

        IRepository<ReportPeriodType> ReportPeriodTypes { get; }

        IRepository<WorkPackageType> WorkPackageTypes { get; }

        IRepository<ProjectContractType> ProjectContractTypes { get; }

        IRepository<PortalConfig> PortalConfigs { get; }

        #endregion

        #region DataWarehouse

        /// <summary>
        /// Holds the raw progress tables. The time-behind work is declared on
        /// ProjectPeriodPlanProgressExtend and ProjectPeriodActualProgressExtend, which return
        /// strings.
        /// </summary>
        IRepository<ProjectPeriodPlanProgress> ProjectPeriodPlanProgress { get; }

        IRepository<ProjectPeriodActualProgress> ProjectPeriodActualProgress { get; }

        IRepository<WellDrillingProgess> WellDrillingProgess { get; }

        #endregion

        #region Manual

        /// <summary>
        /// Qualified in full because PMIS.Domain.Repository.Manual is a namespace, and a bare
        /// Manual written inside PMIS.Domain.Repository would name that namespace.
        /// </summary>
        IRepository<Entities.Manual.Manual> Manuals { get; }

        IRepository<ManualType> ManualTypes { get; }

        #endregion

        #region Menu

        IRepository<PanelMenu> PanelMenus { get; }

        #endregion

        #region Gallery

        IRepository<WorkEnvelope> WorkEnvelopes { get; }

        IRepository<ProjectProgressImages> ProjectProgressImagess { get; }

        #endregion

        #region Problem

        /// <summary>
        /// Issues, Solutions and SolutionHistories also have specialised companions in the extends
        /// region: IssueExtend, SolutionExtend and SolutionHistoryExtend.
        /// </summary>
        IRepository<Issue> Issues { get; }

        IRepository<IssueCategory> IssueCategories { get; }

        IRepository<IssuePriority> IssuePriorities { get; }

        IRepository<IssueStatus> IssueStatuses { get; }

        IRepository<IssueType> IssueTypes { get; }

        IRepository<Solution> Solutions { get; }

        IRepository<SolutionHistory> SolutionHistories { get; }

        IRepository<SolutionStatus> SolutionStatuses { get; }

        #endregion

        #region ProjectInfo

        /// <summary>
        /// Holds the core project tables. Projects, ProjectReplans, ProjectReports,
        /// ProjectMilestones and both baseline sets also have Extend counterparts below.
        /// </summary>
        IRepository<Project> Projects { get; }

        IRepository<ProjectMilestone> ProjectMilestones { get; }

        IRepository<ProjectPicture> ProjectPictures { get; }

        IRepository<ProjectPreStartActual> ProjectPreStartActuals { get; }

        IRepository<ProjectPreStartMilestone> ProjectPreStartMilestones { get; }

        IRepository<ProjectReplan> ProjectReplans { get; }

        IRepository<ProjectReport> ProjectReports { get; }

        IRepository<ProjectUserTypeSchedule> ProjectUserTypeSchedules { get; }

        IRepository<WorkPackage> WorkPackages { get; }

        IRepository<WorkPackageBaseline> WorkPackageBaselines { get; }

        IRepository<MilestoneBaseline> MilestoneBaselines { get; }

        IRepository<ProjectPortfolio> ProjectPortfolios { get; }

        #endregion

        #region WeeklyReport

        IRepository<FinishDateEstimation> FinishDateEstimations { get; }

        IRepository<WeeklyFile> WeeklyFiles { get; }

        /// <summary>
        /// WeeklyReportEntity, WR_WorkPackageEntity and WR_ProjectMilestoneEntity are aliases
        /// declared above. Without them the bare names would resolve to the PMIS.Domain.Repository
        /// namespaces WeeklyReport, WR_WorkPackage and WR_ProjectMilestone.
        /// </summary>
        IRepository<WeeklyReportEntity> WeeklyReports { get; }

        /// <summary>
        /// Its type comes from Entities.ProjectInfo, although it is listed with the weekly-report
        /// tables.
        /// </summary>
        IRepository<Entities.ProjectInfo.WorkPackageWeeklyPlanProgress> WorkPackageWeeklyPlanProgresss { get; }

        IRepository<WR_ChangeRequest> WR_ChangeRequests { get; }

        /// <summary>
        /// Qualified because PMIS.Domain.Repository.WR_Comment is a namespace, which a bare
        /// WR_Comment would name from here.
        /// </summary>
        IRepository<Entities.WeeklyReport.WR_Comment> WR_Comments { get; }

        IRepository<WR_CriticalTask> WR_CriticalTasks { get; }

        IRepository<WR_EngineeringDocument> WR_EngineeringDocuments { get; }

        IRepository<WR_KPI> WR_KPIs { get; }

        IRepository<WR_Order> WR_Orders { get; }

        IRepository<WR_PaymentRequestEntity> WR_PaymentRequests { get; }

        IRepository<WR_Problem> WR_Problems { get; }

        IRepository<WR_ProjectMilestoneEntity> WR_ProjectMilestones { get; }

        IRepository<WR_Risk> WR_Risks { get; }

        IRepository<WR_WeeklyProgressForecast> WR_WeeklyProgressForecasts { get; }

        IRepository<WR_WorkPackageEntity> WR_WorkPackages { get; }

        IRepository<WR_Approved> WR_Approveds { get; }

        IRepository<WR_Progress> WR_Progresss { get; }

        #endregion

        #region Drill

        IRepository<WellDrillPlan> WellDrillPlans { get; }

        IRepository<WellDrillProgress> WellDrillProgresses { get; }

        IRepository<WellMilestonePlan> WellMilestonePlans { get; }

        /// <summary>
        /// Qualified because PMIS.Domain.Repository.WellMilestoneProgress is a namespace, which a
        /// bare WellMilestoneProgress would name from here.
        /// </summary>
        IRepository<Entities.Drill.WellMilestoneProgress> WellMilestoneProgresses { get; }

        IRepository<WellStatusReport> WellStatusReports { get; }

        #endregion

        #region Drill Base

        /// <summary>
        /// Holds reference data for wells: holes, rigs, reservoirs, statuses and milestone types.
        /// WellHole, WellReservoir, WellRig and WellMilestone link a well to the others.
        /// </summary>
        IRepository<Casing> Casings { get; }

        IRepository<Hole> Holes { get; }

        IRepository<HoleType> HoleTypes { get; }

        IRepository<Reservoir> Reservoirs { get; }

        IRepository<Rig> Rigs { get; }

        IRepository<RigOwner> RigOwners { get; }

        IRepository<RigType> RigTypes { get; }

        /// <summary>
        /// Gives generic access to wells. WellExtend adds project-scoped listings, replan-aware
        /// planning queries and combo lists on top of it.
        /// </summary>
        IRepository<Well> Wells { get; }

        IRepository<WellDrillingStatusCategory> WellDrillingStatusCategories { get; }

        IRepository<WellDrillingStauts> WellDrillingStautses { get; }

        IRepository<WellHole> WellHoles { get; }

        IRepository<WellMilestone> WellMilestones { get; }

        IRepository<WellReservoir> WellReservoirs { get; }

        IRepository<WellMilestoneType> WellMilestoneTypes { get; }

        IRepository<WellMilestoneTypeGroup> WellMilestoneTypeGroups { get; }

        IRepository<WellRig> WellRigs { get; }

        IRepository<WellType> WellTypes { get; }

        #endregion

        #region Accounting

        /// <summary>
        /// Invoices pairs with InvoiceExtend, whose GetByGUID returns an
        /// Entities.Accounting.Invoice. InvoiceDetails pairs with InvoiceDetailExtend for grid rows
        /// and title steps.
        /// </summary>
        IRepository<Invoice> Invoices { get; }

        IRepository<InvoiceDetail> InvoiceDetails { get; }

        IRepository<InvoiceTitle> InvoiceTitles { get; }

        IRepository<InvoiceType> InvoiceTypes { get; }
        #endregion

        #region extends
        /// <summary>
        /// Specialised repositories declare domain queries that the generic IRepository&lt;T&gt;
        /// sets here do not. Many pair with an entity set above, for example WellExtend with Wells.
        /// </summary>
        IRepositoryProject ProjectExtend { get; }

        IRepositoryProjectPortfolio ProjectPortfolioExtend { get; }

        IRepositoryProjectUserTypeSchedule ProjectUserTypeScheduleExtend { get; }

        IRepositoryProjectReplan ProjectReplanExtend { get; }

        IRepositoryWeeklyReport WeeklyReportExtend { get; }

        IRepositoryWR_WorkPackage WR_WorkPackageExtend { get; }

        IRepositoryWR_ProjectMilestone WR_ProjectMilestoneExtend { get; }

        IRepositoryWorkPackage WorkPackageExtend { get; }

        IRepositoryWorkPackageBaseline WorkPackageBaselineExtend { get; }

        IRepositoryMilestoneBaseline MilestoneBaselineExtend { get; }

        IRepositoryWR_Comment WR_CommentExtend { get; }

        IRepositoryReportPeriodType ReportPeriodTypeExtend { get; }

        IRepositoryIssue IssueExtend { get; }

        IRepositorySolution SolutionExtend { get; }

        IRepositorySolutionHistory SolutionHistoryExtend { get; }

        /// <summary>
        /// Both take an IsWbs flag. Plan progress initialises levels 1 and 2 per project GUID,
        /// while actual progress computes levels 1 to 3 per project report ID.
        /// </summary>
        IRepositoryProjectPeriodPlanProgress ProjectPeriodPlanProgressExtend { get; }

        IRepositoryProjectPeriodActualProgress ProjectPeriodActualProgressExtend { get; }

        IRepositoryProjectReport ProjectReportExtend { get; }

        IRepositoryWorkPackageWeeklyPlanProgress WorkPackageWeeklyPlanProgressExtend { get; }

        IRepositoryMilestoneSubCategory MilestoneSubCategoryExtend { get; }

        IRepositoryMilestoneType MilestoneTypeExtend { get; }

        IRepositoryProjectMilestone ProjectMilestoneExtend { get; }

        IRepositoryWell WellExtend { get; }

        IRepositoryWellHole WellHoleExtend { get; }

        IRepositoryWellMilestone WellMilestoneExtend { get; }

        IRepositoryWellReservoir WellReservoirExtend { get; }

        IRepositoryWellDrillPlan WellDrillPlanExtend { get; }

        IRepositoryWellMilestonePlan WellMilestonePlanExtend { get; }

        IRepositoryWellDrillProgress WellDrillProgressExtend { get; }

        IRepositoryWellStatusReport WellStatusReportExtend { get; }

        IRepositoryWellMilestoneProgress WellMilestoneProgressExtend { get; }

        IRepositoryManual ManualExtend { get; }

        IRepositoryWellMilestoneType WellMilestoneTypeExtend { get; }

        IRepositoryProjectProgressImages ProjectProgressImageExtend { get; }

        IRepositoryWellDrillingProgess WellDrillingProgessExtend { get; }

        IRepositoryInvoice InvoiceExtend { get; }

        IRepositoryInvoiceDetail InvoiceDetailExtend { get; }

        #endregion

        #region Extend Athuntication
        /// <summary>
        /// Written with full namespaces because none of the Athuntication repository namespaces is
        /// among the using directives above.
        /// </summary>
        PMIS.Domain.Repository.Athuntication.User.IRepositoryUser UserExtend { get; }

        PMIS.Domain.Repository.Athuntication.UserProject.IRepositoryUserProject UserProjectExtend { get; }

        PMIS.Domain.Repository.Athuntication.UserRole.IRepositoryUserRole UserRoleExtend { get; }

        PMIS.Domain.Repository.Athuntication.UserSoftware.IRepositoryUserSoftware UserSoftwareExtend { get; }

        PMIS.Domain.Repository.Athuntication.UserOperation.IRepositoryUserOperation UserOperationExtend { get; }

        PMIS.Domain.Repository.Athuntication.AthunticationBaseTable.RoleOperation.IRepositoryRoleOperation RoleOperationExtend { get; }

        PMIS.Domain.Repository.Athuntication.AthunticationBaseTable.SoftwareMenu.IRepositorySoftwareMenu SoftwareMenuExtend { get; }

        PMIS.Domain.Repository.Athuntication.AthunticationBaseTable.SoftwareMenuGroup.IRepositorySoftwareMenuGroup SoftwareMenuGroupExtend { get; }
        PMIS.Domain.Repository.Athuntication.AthunticationBaseTable.SoftwareForm.IRepositorySoftwareForm SoftwareFormExtend { get; }
        PMIS.Domain.Repository.Athuntication.AthunticationBaseTable.Role.IRepositoryRole RoleExtend { get; }
        PMIS.Domain.Repository.Athuntication.AthunticationBaseTable.SoftwareOperation.IRepositorySoftwareOperation SoftwareOperationExtend { get; }
        #endregion

        /// <summary>
        /// The only method on the interface. AutoDetect defaults to true, so a plain Complete()
        /// passes true, and the call returns an int.
        /// </summary>
        int Complete(bool AutoDetect = true);
    }
}
