/*
 * Registers AutoMapper maps between the domain entities and the view model types under the VM
 * alias. Both sides share the same simple type names, so entities are written unqualified and view
 * models carry the VM prefix. Every pair gets two maps: entity to view model, and view model back
 * to entity with the destination ID ignored. Each map expression from CreateMap is first passed to
 * MappingExtend.IgnoreAllNonExisting, and any ForMember call is chained onto what that helper
 * returns. Nothing here runs a mapping. The maps take effect once AutoMapper builds its
 * configuration from this profile.
 */
using AutoMapper;
using PMIS.Domain.Entities.Accounting;
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.Athuntication.AthunticationBaseTable;
using PMIS.Domain.Entities.BaseTable;
using PMIS.Domain.Entities.DrillBase;
using PMIS.Domain.Entities.Gallery;
using PMIS.Domain.Entities.Manual;
using PMIS.Domain.Entities.Problem;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Infrastructure.Helper;
using VM = PMIS.Infrastructure.ViewModels;

namespace PMIS.APIService
{
    /// <summary>
    /// Derives from AutoMapper's Profile, so a mapper configuration can take in every map declared
    /// in the constructor as one unit. The class has no fields or other members, so its whole
    /// behaviour is the set of maps registered below.
    /// </summary>
    public class MappingProfile : Profile
    {

        /// <summary>
        /// All registration happens in this constructor. It runs once, when the profile is
        /// instantiated while the mapper configuration is built, not on each mapping call.
        /// AutoMapper picks a map by its source and destination type pair, so
        /// Map&lt;VM...&gt;(entity) and Map&lt;Entity&gt;(viewModel) reach different maps below.
        /// The #region blocks only group the calls for reading and have no runtime effect.
        /// </summary>
        public MappingProfile()
        {

            #region AthunticationBaseTable

            #region RoleOperation


            // Read direction. The entity becomes its view model with no member overrides, so apart
            // from whatever the helper configures, members are filled by AutoMapper's name
            // matching. That includes the entity's ID, which is not ignored in this direction. A
            // view model member with no same-named source member is not written by this map.
            MappingExtend.IgnoreAllNonExisting<RoleOperation, VM.Athuntication.AthunticationBaseTable.RoleOperation.RoleOperation>
                (CreateMap<RoleOperation, VM.Athuntication.AthunticationBaseTable.RoleOperation.RoleOperation>());
            // Write direction. ID is ignored, so the view model's ID is never copied. Mapping into
            // an existing entity with mapper.Map(viewModel, entity) keeps the entity's key: an
            // entity with ID 42 still has ID 42 after mapping a view model that carries 0 or 7.
            // Mapping into a new entity leaves ID at whatever value the entity starts with.
            // Callers that need the view model's ID, for example to load the entity, must read it
            // from the view model themselves.
            MappingExtend.IgnoreAllNonExisting<VM.Athuntication.AthunticationBaseTable.RoleOperation.RoleOperation, RoleOperation>
                (CreateMap<VM.Athuntication.AthunticationBaseTable.RoleOperation.RoleOperation, RoleOperation>()).ForMember(x => x.ID, I => I.Ignore());

            #endregion

            #region User

            // Password is ignored in the read direction, so the entity's stored password value is
            // never copied into the user view model. The view model's Password keeps whatever its
            // constructor leaves there, while all other shared members follow name matching.
            MappingExtend.IgnoreAllNonExisting<User, VM.Athuntication.User.User>
                (CreateMap<User, VM.Athuntication.User.User>()).ForMember(x => x.Password, I => I.Ignore());
            // The reverse map ignores only ID, not Password. A Password set on the incoming view
            // model is therefore copied onto the entity as it stands. Any transformation or check
            // of that value has to happen outside this map, before or after mapping.
            MappingExtend.IgnoreAllNonExisting<VM.Athuntication.User.User, User>
                (CreateMap<VM.Athuntication.User.User, User>()).ForMember(x => x.ID, I => I.Ignore());


            #endregion

            #region UserProject

            // Same pattern as the other pairs: the read map copies by name, and the write map
            // skips ID. Members other than ID are copied in both directions, including any
            // differently named key members the two types share. So a view model can change those
            // values on an existing entity while the entity's own ID stays fixed.
            MappingExtend.IgnoreAllNonExisting<UserProject, VM.Athuntication.UserProject.UserProject>
              (CreateMap<UserProject, VM.Athuntication.UserProject.UserProject>());
            MappingExtend.IgnoreAllNonExisting<VM.Athuntication.UserProject.UserProject, UserProject>
                (CreateMap<VM.Athuntication.UserProject.UserProject, UserProject>()).ForMember(x => x.ID, I => I.Ignore());

            #endregion

            #region UserOperation

            // ID is the only member named in the write map. Every other member the two types share
            // by name therefore flows from view model to entity. Adding a property to the view
            // model with the same name as an entity property makes it writable with no change
            // here.
            MappingExtend.IgnoreAllNonExisting<UserOperation, VM.Athuntication.UserOperation.UserOperation>
              (CreateMap<UserOperation, VM.Athuntication.UserOperation.UserOperation>());
            MappingExtend.IgnoreAllNonExisting<VM.Athuntication.UserOperation.UserOperation, UserOperation>
                (CreateMap<VM.Athuntication.UserOperation.UserOperation, UserOperation>()).ForMember(x => x.ID, I => I.Ignore());

            #endregion

            #region User

            MappingExtend.IgnoreAllNonExisting<User, VM.Athuntication.User.User>
               (CreateMap<User, VM.Athuntication.User.User>()).ForMember(x => x.Password, I => I.Ignore());
            MappingExtend.IgnoreAllNonExisting<VM.Athuntication.User.User, User>
                (CreateMap<VM.Athuntication.User.User, User>()).ForMember(x => x.ID, I => I.Ignore());

            #endregion

            #region UserRole

            // Renaming a property on only one side of this pair silently stops that value from
            // being copied at runtime. Keeping different names requires an explicit ForMember with
            // MapFrom, as done for WellMilestoneType further down.
            MappingExtend.IgnoreAllNonExisting<UserRole, VM.Athuntication.UserRole.UserRole>
              (CreateMap<UserRole, VM.Athuntication.UserRole.UserRole>());
            MappingExtend.IgnoreAllNonExisting<VM.Athuntication.UserRole.UserRole, UserRole>
                (CreateMap<VM.Athuntication.UserRole.UserRole, UserRole>()).ForMember(x => x.ID, I => I.Ignore());

            #endregion

            #region Role

            // The view models for this authentication group sit one namespace level deeper than
            // the entities' using directives suggest. That is why the full VM path is spelled out
            // in every type argument here and in the following regions.
            MappingExtend.IgnoreAllNonExisting<Role, VM.Athuntication.AthunticationBaseTable.Role.Role>
                (CreateMap<Role, VM.Athuntication.AthunticationBaseTable.Role.Role>());
            MappingExtend.IgnoreAllNonExisting<VM.Athuntication.AthunticationBaseTable.Role.Role, Role>
                (CreateMap<VM.Athuntication.AthunticationBaseTable.Role.Role, Role>()).ForMember(x => x.ID, I => I.Ignore());


            #endregion

            #region Software

            MappingExtend.IgnoreAllNonExisting<Software, VM.Athuntication.AthunticationBaseTable.Software.Software>
                (CreateMap<Software, VM.Athuntication.AthunticationBaseTable.Software.Software>());
            MappingExtend.IgnoreAllNonExisting<VM.Athuntication.AthunticationBaseTable.Software.Software, Software>
                (CreateMap<VM.Athuntication.AthunticationBaseTable.Software.Software, Software>()).ForMember(x => x.ID, I => I.Ignore());


            #endregion

            #region SoftwareOperation

            // The Ignore call matches the destination member x.ID exactly. Key members with any
            // other name on the entity are not covered by it and are copied like any other
            // same-named member.
            MappingExtend.IgnoreAllNonExisting<SoftwareOperation, VM.Athuntication.AthunticationBaseTable.SoftwareOperation.SoftwareOperation>
                (CreateMap<SoftwareOperation, VM.Athuntication.AthunticationBaseTable.SoftwareOperation.SoftwareOperation>());
            MappingExtend.IgnoreAllNonExisting<VM.Athuntication.AthunticationBaseTable.SoftwareOperation.SoftwareOperation, SoftwareOperation>
                (CreateMap<VM.Athuntication.AthunticationBaseTable.SoftwareOperation.SoftwareOperation, SoftwareOperation>()).ForMember(x => x.ID, I => I.Ignore());


            #endregion

            #region SoftwareForm

            // Standard pair: name-matched read map, and a write map that keeps the entity's ID
            // untouched.
            MappingExtend.IgnoreAllNonExisting<SoftwareForm, VM.Athuntication.AthunticationBaseTable.SoftwareForm.SoftwareForm>
                (CreateMap<SoftwareForm, VM.Athuntication.AthunticationBaseTable.SoftwareForm.SoftwareForm>());
            MappingExtend.IgnoreAllNonExisting<VM.Athuntication.AthunticationBaseTable.SoftwareForm.SoftwareForm, SoftwareForm>
                (CreateMap<VM.Athuntication.AthunticationBaseTable.SoftwareForm.SoftwareForm, SoftwareForm>()).ForMember(x => x.ID, I => I.Ignore());


            #endregion

            #region SoftwareMenuGroup

            // Standard pair. The view model type is given in full in both the helper's type
            // arguments and CreateMap's type arguments, in the same order.
            MappingExtend.IgnoreAllNonExisting<SoftwareMenuGroup, VM.Athuntication.AthunticationBaseTable.SoftwareMenuGroup.SoftwareMenuGroup>
                (CreateMap<SoftwareMenuGroup, VM.Athuntication.AthunticationBaseTable.SoftwareMenuGroup.SoftwareMenuGroup>());
            MappingExtend.IgnoreAllNonExisting<VM.Athuntication.AthunticationBaseTable.SoftwareMenuGroup.SoftwareMenuGroup, SoftwareMenuGroup>
                (CreateMap<VM.Athuntication.AthunticationBaseTable.SoftwareMenuGroup.SoftwareMenuGroup, SoftwareMenuGroup>()).ForMember(x => x.ID, I => I.Ignore());


            #endregion

            #region SoftwareMenu

            // Standard pair. When SoftwareMenu is mapped as a nested member of another type,
            // AutoMapper uses this registered map for it, provided the member types on both sides
            // match this pair.
            MappingExtend.IgnoreAllNonExisting<SoftwareMenu, VM.Athuntication.AthunticationBaseTable.SoftwareMenu.SoftwareMenu>
                (CreateMap<SoftwareMenu, VM.Athuntication.AthunticationBaseTable.SoftwareMenu.SoftwareMenu>());
            MappingExtend.IgnoreAllNonExisting<VM.Athuntication.AthunticationBaseTable.SoftwareMenu.SoftwareMenu, SoftwareMenu>
                (CreateMap<VM.Athuntication.AthunticationBaseTable.SoftwareMenu.SoftwareMenu, SoftwareMenu>()).ForMember(x => x.ID, I => I.Ignore());


            #endregion

            #region UserType

            // Last pair of the authentication base tables. It uses the same two-way configuration
            // with ID ignored on the way in.
            MappingExtend.IgnoreAllNonExisting<UserType, VM.Athuntication.AthunticationBaseTable.UserType.UserType>
                (CreateMap<UserType, VM.Athuntication.AthunticationBaseTable.UserType.UserType>());
            MappingExtend.IgnoreAllNonExisting<VM.Athuntication.AthunticationBaseTable.UserType.UserType, UserType>
                (CreateMap<VM.Athuntication.AthunticationBaseTable.UserType.UserType, UserType>()).ForMember(x => x.ID, I => I.Ignore());


            #endregion

            #endregion

            #region BaseTable

            #region Area

            // Start of the base-table pairs. Each one has the same shape, so a new base table is
            // added by copying a region and changing the type arguments in both calls. In every
            // call the generic arguments of IgnoreAllNonExisting are given in the same order as
            // those of CreateMap.
            MappingExtend.IgnoreAllNonExisting<Area, VM.BaseTable.Area>
                (CreateMap<Area, VM.BaseTable.Area>());
            MappingExtend.IgnoreAllNonExisting<VM.BaseTable.Area, Area>
                (CreateMap<VM.BaseTable.Area, Area>()).ForMember(x => x.ID, I => I.Ignore());

            #endregion

            #region Company

            // Standard pair. The view models for base tables live directly under VM.BaseTable,
            // with no extra namespace level.
            MappingExtend.IgnoreAllNonExisting<Company, VM.BaseTable.Company>
                (CreateMap<Company, VM.BaseTable.Company>());
            MappingExtend.IgnoreAllNonExisting<VM.BaseTable.Company, Company>
                (CreateMap<VM.BaseTable.Company, Company>()).ForMember(x => x.ID, I => I.Ignore());

            #endregion

            #region Contractor

            // Standard pair. With the write map, mapper.Map<Contractor>(viewModel) creates a new
            // entity whose ID is left at its default, whatever ID the view model holds.
            MappingExtend.IgnoreAllNonExisting<Contractor, VM.BaseTable.Contractor>
                (CreateMap<Contractor, VM.BaseTable.Contractor>());
            MappingExtend.IgnoreAllNonExisting<VM.BaseTable.Contractor, Contractor>
                (CreateMap<VM.BaseTable.Contractor, Contractor>()).ForMember(x => x.ID, I => I.Ignore());

            #endregion

            #region WorkPackageType

            // Standard pair. No member of either type is renamed or ignored here beyond ID in the
            // write direction.
            MappingExtend.IgnoreAllNonExisting<WorkPackageType, VM.BaseTable.WorkPackageType>
                (CreateMap<WorkPackageType, VM.BaseTable.WorkPackageType>());
            MappingExtend.IgnoreAllNonExisting<VM.BaseTable.WorkPackageType, WorkPackageType>
                (CreateMap<VM.BaseTable.WorkPackageType, WorkPackageType>()).ForMember(x => x.ID, I => I.Ignore());


            #endregion

            #region Currency

            // Standard pair: name-matched read map, and a write map that keeps the entity's ID.
            MappingExtend.IgnoreAllNonExisting<Currency, VM.BaseTable.Currency>
                (CreateMap<Currency, VM.BaseTable.Currency>());
            MappingExtend.IgnoreAllNonExisting<VM.BaseTable.Currency, Currency>
                (CreateMap<VM.BaseTable.Currency, Currency>()).ForMember(x => x.ID, I => I.Ignore());

            #endregion

            #region ProjectType

            MappingExtend.IgnoreAllNonExisting<ProjectType, VM.BaseTable.ProjectType>
                (CreateMap<ProjectType, VM.BaseTable.ProjectType>());
            MappingExtend.IgnoreAllNonExisting<VM.BaseTable.ProjectType, ProjectType>
                (CreateMap<VM.BaseTable.ProjectType, ProjectType>()).ForMember(x => x.ID, I => I.Ignore());

            #endregion

            #region PreStartMilestone

            // Standard pair. Only members with identical names, plus whatever the helper
            // configures, take part in either direction.
            MappingExtend.IgnoreAllNonExisting<PreStartMilestone, VM.BaseTable.PreStartMilestone>
                (CreateMap<PreStartMilestone, VM.BaseTable.PreStartMilestone>());
            MappingExtend.IgnoreAllNonExisting<VM.BaseTable.PreStartMilestone, PreStartMilestone>
                (CreateMap<VM.BaseTable.PreStartMilestone, PreStartMilestone>()).ForMember(x => x.ID, I => I.Ignore());

            #endregion

            #region MCCompany

            // Standard pair, used as it stands for the MCCompany entity and view model.
            MappingExtend.IgnoreAllNonExisting<MCCompany, VM.BaseTable.MCCompany>
                (CreateMap<MCCompany, VM.BaseTable.MCCompany>());
            MappingExtend.IgnoreAllNonExisting<VM.BaseTable.MCCompany, MCCompany>
                (CreateMap<VM.BaseTable.MCCompany, MCCompany>()).ForMember(x => x.ID, I => I.Ignore());


            #endregion

            #region ExecutorNOC

            MappingExtend.IgnoreAllNonExisting<ExecutorNOC, VM.BaseTable.ExecutorNOC>
                (CreateMap<ExecutorNOC, VM.BaseTable.ExecutorNOC>());
            MappingExtend.IgnoreAllNonExisting<VM.BaseTable.ExecutorNOC, ExecutorNOC>
                (CreateMap<VM.BaseTable.ExecutorNOC, ExecutorNOC>()).ForMember(x => x.ID, I => I.Ignore());


            #endregion

            #region ReportPeriodType

            // Standard pair. A view model used for both reading and editing round-trips through
            // these two maps, and only ID is held back on the way in.
            MappingExtend.IgnoreAllNonExisting<ReportPeriodType, VM.BaseTable.ReportPeriodType>
                (CreateMap<ReportPeriodType, VM.BaseTable.ReportPeriodType>());
            MappingExtend.IgnoreAllNonExisting<VM.BaseTable.ReportPeriodType, ReportPeriodType>
                (CreateMap<VM.BaseTable.ReportPeriodType, ReportPeriodType>()).ForMember(x => x.ID, I => I.Ignore());


            #endregion

            #region MilestoneCategory

            // MilestoneCategory has two view model targets, a full one and a ForCombo one. Both
            // map from the same entity type.
            MappingExtend.IgnoreAllNonExisting<MilestoneCategory, VM.BaseTable.MilestoneCategory>
                (CreateMap<MilestoneCategory, VM.BaseTable.MilestoneCategory>());

            MappingExtend.IgnoreAllNonExisting<VM.BaseTable.MilestoneCategory, MilestoneCategory>
                (CreateMap<VM.BaseTable.MilestoneCategory, MilestoneCategory>()).ForMember(x => x.ID, I => I.Ignore());

            // Second read map from the same entity.
            // mapper.Map<VM.BaseTable.MilestoneCategoryForCombo>(entity) uses this map, while
            // Map<VM.BaseTable.MilestoneCategory>(entity) uses the one above. The requested
            // destination type alone decides which map is used.
            MappingExtend.IgnoreAllNonExisting<MilestoneCategory, VM.BaseTable.MilestoneCategoryForCombo>
                (CreateMap<MilestoneCategory, VM.BaseTable.MilestoneCategoryForCombo>());

            // Write map from the combo shape. Only the members the combo view model shares by name
            // with the entity are written. When mapping into an existing entity, entity members
            // the combo type lacks keep their current values, and ID is never touched.
            MappingExtend.IgnoreAllNonExisting<VM.BaseTable.MilestoneCategoryForCombo, MilestoneCategory>
                (CreateMap<VM.BaseTable.MilestoneCategoryForCombo, MilestoneCategory>()).ForMember(x => x.ID, I => I.Ignore());


            #endregion

            #region MilestoneSubCategory

            // Same two-view-model layout as MilestoneCategory: a full map pair here and a ForCombo
            // pair below.
            MappingExtend.IgnoreAllNonExisting<MilestoneSubCategory, VM.BaseTable.MilestoneSubCategory>
                (CreateMap<MilestoneSubCategory, VM.BaseTable.MilestoneSubCategory>());
            MappingExtend.IgnoreAllNonExisting<VM.BaseTable.MilestoneSubCategory, MilestoneSubCategory>
                (CreateMap<VM.BaseTable.MilestoneSubCategory, MilestoneSubCategory>()).ForMember(x => x.ID, I => I.Ignore());

            // Combo read map. It is selected only when a caller asks for
            // VM.BaseTable.MilestoneSubCategoryForCombo as the destination.
            MappingExtend.IgnoreAllNonExisting<MilestoneSubCategory, VM.BaseTable.MilestoneSubCategoryForCombo>
                (CreateMap<MilestoneSubCategory, VM.BaseTable.MilestoneSubCategoryForCombo>());

            // Combo write map. It writes only the members shared by name with the entity, and ID
            // stays ignored as in every write map.
            MappingExtend.IgnoreAllNonExisting<VM.BaseTable.MilestoneSubCategoryForCombo, MilestoneSubCategory>
                (CreateMap<VM.BaseTable.MilestoneSubCategoryForCombo, MilestoneSubCategory>()).ForMember(x => x.ID, I => I.Ignore());


            #endregion

            #region MilestoneType

            // MilestoneType follows the same full-plus-combo layout as the two milestone
            // categories above.
            MappingExtend.IgnoreAllNonExisting<MilestoneType, VM.BaseTable.MilestoneType>
                (CreateMap<MilestoneType, VM.BaseTable.MilestoneType>());
            MappingExtend.IgnoreAllNonExisting<VM.BaseTable.MilestoneType, MilestoneType>
                (CreateMap<VM.BaseTable.MilestoneType, MilestoneType>()).ForMember(x => x.ID, I => I.Ignore());

            // Combo read map for MilestoneType. Mapping a list, as in
            // Map<List<VM.BaseTable.MilestoneTypeForCombo>>(entities), applies this map to each
            // element, so no separate collection map is needed.
            MappingExtend.IgnoreAllNonExisting<MilestoneType, VM.BaseTable.MilestoneTypeForCombo>
                (CreateMap<MilestoneType, VM.BaseTable.MilestoneTypeForCombo>());

            MappingExtend.IgnoreAllNonExisting<VM.BaseTable.MilestoneTypeForCombo, MilestoneType>
                (CreateMap<VM.BaseTable.MilestoneTypeForCombo, MilestoneType>()).ForMember(x => x.ID, I => I.Ignore());

            #endregion

            #region ProjectContractType

            // Standard pair for ProjectContractType, with no combo variant.
            MappingExtend.IgnoreAllNonExisting<ProjectContractType, VM.BaseTable.ProjectContractType>
                (CreateMap<ProjectContractType, VM.BaseTable.ProjectContractType>());

            MappingExtend.IgnoreAllNonExisting<VM.BaseTable.ProjectContractType, ProjectContractType>
                (CreateMap<VM.BaseTable.ProjectContractType, ProjectContractType>()).ForMember(x => x.ID, I => I.Ignore());


            #endregion

            #region CriticalTaskType

            // Standard pair. As in the other write maps, a client cannot change an entity's key by
            // sending a different ID.
            MappingExtend.IgnoreAllNonExisting<CriticalTaskType, VM.BaseTable.CriticalTaskType>
                (CreateMap<CriticalTaskType, VM.BaseTable.CriticalTaskType>());
            MappingExtend.IgnoreAllNonExisting<VM.BaseTable.CriticalTaskType, CriticalTaskType>
                (CreateMap<VM.BaseTable.CriticalTaskType, CriticalTaskType>()).ForMember(x => x.ID, I => I.Ignore());

            #endregion

            #region OrderType

            MappingExtend.IgnoreAllNonExisting<OrderType, VM.BaseTable.OrderType>
                (CreateMap<OrderType, VM.BaseTable.OrderType>());
            MappingExtend.IgnoreAllNonExisting<VM.BaseTable.OrderType, OrderType>
                (CreateMap<VM.BaseTable.OrderType, OrderType>()).ForMember(x => x.ID, I => I.Ignore());

            #endregion

            #region PaymentType

            MappingExtend.IgnoreAllNonExisting<PaymentType, VM.BaseTable.PaymentType>
                (CreateMap<PaymentType, VM.BaseTable.PaymentType>());
            MappingExtend.IgnoreAllNonExisting<VM.BaseTable.PaymentType, PaymentType>
                (CreateMap<VM.BaseTable.PaymentType, PaymentType>()).ForMember(x => x.ID, I => I.Ignore());

            #endregion

            #region ProblemStatus

            // Standard pair. ProblemStatus entities come from the Problem namespace imported
            // above, while their view models sit under VM.BaseTable.
            MappingExtend.IgnoreAllNonExisting<ProblemStatus, VM.BaseTable.ProblemStatus>
                (CreateMap<ProblemStatus, VM.BaseTable.ProblemStatus>());
            MappingExtend.IgnoreAllNonExisting<VM.BaseTable.ProblemStatus, ProblemStatus>
                (CreateMap<VM.BaseTable.ProblemStatus, ProblemStatus>()).ForMember(x => x.ID, I => I.Ignore());

            #endregion

            #region ProblemType

            MappingExtend.IgnoreAllNonExisting<ProblemType, VM.BaseTable.ProblemType>
                (CreateMap<ProblemType, VM.BaseTable.ProblemType>());
            MappingExtend.IgnoreAllNonExisting<VM.BaseTable.ProblemType, ProblemType>
                (CreateMap<VM.BaseTable.ProblemType, ProblemType>()).ForMember(x => x.ID, I => I.Ignore());

            #endregion

            #region ProductComponent

            MappingExtend.IgnoreAllNonExisting<ProductComponent, VM.BaseTable.ProductComponent>
                (CreateMap<ProductComponent, VM.BaseTable.ProductComponent>());
            MappingExtend.IgnoreAllNonExisting<VM.BaseTable.ProductComponent, ProductComponent>
                (CreateMap<VM.BaseTable.ProductComponent, ProductComponent>()).ForMember(x => x.ID, I => I.Ignore());

            #endregion

            #region RBS

            // Standard pair, used as it stands for the RBS entity and view model.
            MappingExtend.IgnoreAllNonExisting<RBS, VM.BaseTable.RBS>
                (CreateMap<RBS, VM.BaseTable.RBS>());
            MappingExtend.IgnoreAllNonExisting<VM.BaseTable.RBS, RBS>
                (CreateMap<VM.BaseTable.RBS, RBS>()).ForMember(x => x.ID, I => I.Ignore());

            #endregion

            #region RiskConsequence

            MappingExtend.IgnoreAllNonExisting<RiskConsequence, VM.BaseTable.RiskConsequence>
                (CreateMap<RiskConsequence, VM.BaseTable.RiskConsequence>());
            MappingExtend.IgnoreAllNonExisting<VM.BaseTable.RiskConsequence, RiskConsequence>
                (CreateMap<VM.BaseTable.RiskConsequence, RiskConsequence>()).ForMember(x => x.ID, I => I.Ignore());

            #endregion

            #region RiskProbablity

            // Standard pair. The type name is spelled identically on both sides, which is what
            // lets the VM-qualified name line up with the entity name.
            MappingExtend.IgnoreAllNonExisting<RiskProbablity, VM.BaseTable.RiskProbablity>
                (CreateMap<RiskProbablity, VM.BaseTable.RiskProbablity>());
            MappingExtend.IgnoreAllNonExisting<VM.BaseTable.RiskProbablity, RiskProbablity>
                (CreateMap<VM.BaseTable.RiskProbablity, RiskProbablity>()).ForMember(x => x.ID, I => I.Ignore());

            #endregion

            #region RiskStatus

            MappingExtend.IgnoreAllNonExisting<RiskStatus, VM.BaseTable.RiskStatus>
                (CreateMap<RiskStatus, VM.BaseTable.RiskStatus>());
            MappingExtend.IgnoreAllNonExisting<VM.BaseTable.RiskStatus, RiskStatus>
                (CreateMap<VM.BaseTable.RiskStatus, RiskStatus>()).ForMember(x => x.ID, I => I.Ignore());

            #endregion

            #region RiskType

            MappingExtend.IgnoreAllNonExisting<RiskType, VM.BaseTable.RiskType>
                (CreateMap<RiskType, VM.BaseTable.RiskType>());
            MappingExtend.IgnoreAllNonExisting<VM.BaseTable.RiskType, RiskType>
                (CreateMap<VM.BaseTable.RiskType, RiskType>()).ForMember(x => x.ID, I => I.Ignore());

            #endregion

            #region Section

            // Last base-table pair. It uses the same two-way configuration with ID ignored in the
            // write direction.
            MappingExtend.IgnoreAllNonExisting<Section, VM.BaseTable.Section>
                (CreateMap<Section, VM.BaseTable.Section>());
            MappingExtend.IgnoreAllNonExisting<VM.BaseTable.Section, Section>
                (CreateMap<VM.BaseTable.Section, Section>()).ForMember(x => x.ID, I => I.Ignore());

            #endregion

            #endregion

            #region Manual

            #region ManualType

            // Manual group. ManualType maps to its view model under VM.Manual in the usual two
            // directions.
            MappingExtend.IgnoreAllNonExisting<ManualType, VM.Manual.ManualType>
                (CreateMap<ManualType, VM.Manual.ManualType>());
            MappingExtend.IgnoreAllNonExisting<VM.Manual.ManualType, ManualType>
                (CreateMap<VM.Manual.ManualType, ManualType>()).ForMember(x => x.ID, I => I.Ignore());


            #endregion

            #endregion

            #region Problem

            #region Issue

            // Problem group starts here, with view models taken from VM.Problem. Issue uses the
            // standard pair, with no renamed members.
            MappingExtend.IgnoreAllNonExisting<Issue, VM.Problem.Issue>
                (CreateMap<Issue, VM.Problem.Issue>());
            MappingExtend.IgnoreAllNonExisting<VM.Problem.Issue, Issue>
                (CreateMap<VM.Problem.Issue, Issue>()).ForMember(x => x.ID, I => I.Ignore());


            #endregion

            #region Solution

            // Standard pair. A view model ID of, say, 5 is dropped when mapping into an entity
            // whose ID is 9, so the entity keeps 9.
            MappingExtend.IgnoreAllNonExisting<Solution, VM.Problem.Solution>
                (CreateMap<Solution, VM.Problem.Solution>());
            MappingExtend.IgnoreAllNonExisting<VM.Problem.Solution, Solution>
                (CreateMap<VM.Problem.Solution, Solution>()).ForMember(x => x.ID, I => I.Ignore());

            #endregion

            #region SolutionHistory

            // Standard pair. Any collection or reference members are copied only if they match by
            // name and AutoMapper can map their element types.
            MappingExtend.IgnoreAllNonExisting<SolutionHistory, VM.Problem.SolutionHistory>
                (CreateMap<SolutionHistory, VM.Problem.SolutionHistory>());
            MappingExtend.IgnoreAllNonExisting<VM.Problem.SolutionHistory, SolutionHistory>
                (CreateMap<VM.Problem.SolutionHistory, SolutionHistory>()).ForMember(x => x.ID, I => I.Ignore());


            #endregion

            #region IssueCategory

            // Standard pair. Only same-named members plus whatever the helper configures are
            // copied.
            MappingExtend.IgnoreAllNonExisting<IssueCategory, VM.Problem.IssueCategory>
                (CreateMap<IssueCategory, VM.Problem.IssueCategory>());
            MappingExtend.IgnoreAllNonExisting<VM.Problem.IssueCategory, IssueCategory>
                (CreateMap<VM.Problem.IssueCategory, IssueCategory>()).ForMember(x => x.ID, I => I.Ignore());


            #endregion

            #region IssuePriority

            // Standard pair for IssuePriority.
            MappingExtend.IgnoreAllNonExisting<IssuePriority, VM.Problem.IssuePriority>
                (CreateMap<IssuePriority, VM.Problem.IssuePriority>());
            MappingExtend.IgnoreAllNonExisting<VM.Problem.IssuePriority, IssuePriority>
                (CreateMap<VM.Problem.IssuePriority, IssuePriority>()).ForMember(x => x.ID, I => I.Ignore());


            #endregion

            #region IssueStatus

            // Standard pair for IssueStatus.
            MappingExtend.IgnoreAllNonExisting<IssueStatus, VM.Problem.IssueStatus>
                (CreateMap<IssueStatus, VM.Problem.IssueStatus>());
            MappingExtend.IgnoreAllNonExisting<VM.Problem.IssueStatus, IssueStatus>
                (CreateMap<VM.Problem.IssueStatus, IssueStatus>()).ForMember(x => x.ID, I => I.Ignore());


            #endregion

            #region IssueCategory

            MappingExtend.IgnoreAllNonExisting<IssueCategory, VM.Problem.IssueCategory>
                (CreateMap<IssueCategory, VM.Problem.IssueCategory>());
            MappingExtend.IgnoreAllNonExisting<VM.Problem.IssueCategory, IssueCategory>
                (CreateMap<VM.Problem.IssueCategory, IssueCategory>()).ForMember(x => x.ID, I => I.Ignore());


            #endregion

            #region IssueType

            // Standard pair for IssueType.
            MappingExtend.IgnoreAllNonExisting<IssueType, VM.Problem.IssueType>
                (CreateMap<IssueType, VM.Problem.IssueType>());
            MappingExtend.IgnoreAllNonExisting<VM.Problem.IssueType, IssueType>
                (CreateMap<VM.Problem.IssueType, IssueType>()).ForMember(x => x.ID, I => I.Ignore());


            #endregion

            #region SolutionStatus

            // Last Problem pair, configured the same way.
            MappingExtend.IgnoreAllNonExisting<SolutionStatus, VM.Problem.SolutionStatus>
                (CreateMap<SolutionStatus, VM.Problem.SolutionStatus>());
            MappingExtend.IgnoreAllNonExisting<VM.Problem.SolutionStatus, SolutionStatus>
                (CreateMap<VM.Problem.SolutionStatus, SolutionStatus>()).ForMember(x => x.ID, I => I.Ignore());


            #endregion

            #endregion

            #region ProjectInfo

            #region WorkPackage

            // ProjectInfo group. A view model property may have a type configured in this profile
            // while the entity has the same-named property of the matching entity type. In that
            // case AutoMapper uses the registered pair for the nested object, so the ID rule also
            // applies to nested objects on the way in.
            MappingExtend.IgnoreAllNonExisting<WorkPackage, VM.ProjectInfo.WorkPackage>
                (CreateMap<WorkPackage, VM.ProjectInfo.WorkPackage>());
            MappingExtend.IgnoreAllNonExisting<VM.ProjectInfo.WorkPackage, WorkPackage>
                (CreateMap<VM.ProjectInfo.WorkPackage, WorkPackage>()).ForMember(x => x.ID, I => I.Ignore());


            #endregion

            #region ProjectMilestone

            // Standard pair. Every member except ID follows name matching in both directions.
            MappingExtend.IgnoreAllNonExisting<ProjectMilestone, VM.ProjectInfo.ProjectMilestone>
                (CreateMap<ProjectMilestone, VM.ProjectInfo.ProjectMilestone>());
            MappingExtend.IgnoreAllNonExisting<VM.ProjectInfo.ProjectMilestone, ProjectMilestone>
                (CreateMap<VM.ProjectInfo.ProjectMilestone, ProjectMilestone>()).ForMember(x => x.ID, I => I.Ignore());


            #endregion

            #region ProjectReplan

            // Standard pair for ProjectReplan.
            MappingExtend.IgnoreAllNonExisting<ProjectReplan, VM.ProjectInfo.ProjectReplan>
                (CreateMap<ProjectReplan, VM.ProjectInfo.ProjectReplan>());
            MappingExtend.IgnoreAllNonExisting<VM.ProjectInfo.ProjectReplan, ProjectReplan>
                (CreateMap<VM.ProjectInfo.ProjectReplan, ProjectReplan>()).ForMember(x => x.ID, I => I.Ignore());


            #endregion


            #region Project

            // Standard pair. A Project view model mapped onto a loaded entity overwrites each
            // same-named member except ID.
            MappingExtend.IgnoreAllNonExisting<Project, VM.ProjectInfo.Project>
                (CreateMap<Project, VM.ProjectInfo.Project>());
            MappingExtend.IgnoreAllNonExisting<VM.ProjectInfo.Project, Project>
                (CreateMap<VM.ProjectInfo.Project, Project>()).ForMember(x => x.ID, I => I.Ignore());


            #endregion

            #region ProjectUserTypeSchedule

            // Standard pair for ProjectUserTypeSchedule.
            MappingExtend.IgnoreAllNonExisting<ProjectUserTypeSchedule, VM.ProjectInfo.ProjectUserTypeSchedule>
                (CreateMap<ProjectUserTypeSchedule, VM.ProjectInfo.ProjectUserTypeSchedule>());
            MappingExtend.IgnoreAllNonExisting<VM.ProjectInfo.ProjectUserTypeSchedule, ProjectUserTypeSchedule>
                (CreateMap<VM.ProjectInfo.ProjectUserTypeSchedule, ProjectUserTypeSchedule>()).ForMember(x => x.ID, I => I.Ignore());


            #endregion

            #endregion

            #region Gallery
            // Gallery group, with one standard pair for WorkEnvelope.
            MappingExtend.IgnoreAllNonExisting<WorkEnvelope, VM.Gallery.WorkEnvelope>
             (CreateMap<WorkEnvelope, VM.Gallery.WorkEnvelope>());

            MappingExtend.IgnoreAllNonExisting<VM.Gallery.WorkEnvelope, WorkEnvelope>
                (CreateMap<VM.Gallery.WorkEnvelope, WorkEnvelope>()).ForMember(x => x.ID, I => I.Ignore());

            #endregion

            #region User

            MappingExtend.IgnoreAllNonExisting<User, VM.Athuntication.User.User>
       (CreateMap<User, VM.Athuntication.User.User>()).ForMember(x => x.Password, I => I.Ignore());
            MappingExtend.IgnoreAllNonExisting<VM.Athuntication.User.User, User>
                (CreateMap<VM.Athuntication.User.User, User>()).ForMember(x => x.ID, I => I.Ignore());

            #endregion

            #region Instruction

            // Grouped under Instruction, this configures the Manual entity and VM.Manual.Manual.
            // Here Manual is the entity type, resolved through the imported Manual namespace.
            MappingExtend.IgnoreAllNonExisting<Manual, VM.Manual.Manual>
      (CreateMap<Manual, VM.Manual.Manual>());
            MappingExtend.IgnoreAllNonExisting<VM.Manual.Manual, Manual>
                (CreateMap<VM.Manual.Manual, Manual>()).ForMember(x => x.ID, I => I.Ignore());

            #endregion

            #region DrillBase

            // Drill-base pairs start here. Unlike the earlier groups, they are not split into one
            // region per type.
            MappingExtend.IgnoreAllNonExisting<Hole, VM.DrillBase.Hole>
                (CreateMap<Hole, VM.DrillBase.Hole>());

            MappingExtend.IgnoreAllNonExisting<VM.DrillBase.Hole, Hole>
                (CreateMap<VM.DrillBase.Hole, Hole>()).ForMember(x => x.ID, I => I.Ignore());

            // Standard pair for Casing.
            MappingExtend.IgnoreAllNonExisting<Casing, VM.DrillBase.Casing>
       (CreateMap<Casing, VM.DrillBase.Casing>());

            MappingExtend.IgnoreAllNonExisting<VM.DrillBase.Casing, Casing>
                (CreateMap<VM.DrillBase.Casing, Casing>()).ForMember(x => x.ID, I => I.Ignore());

            // Standard pair for HoleType.
            MappingExtend.IgnoreAllNonExisting<HoleType, VM.DrillBase.HoleType>
                (CreateMap<HoleType, VM.DrillBase.HoleType>());

            MappingExtend.IgnoreAllNonExisting<VM.DrillBase.HoleType, HoleType>
                (CreateMap<VM.DrillBase.HoleType, HoleType>()).ForMember(x => x.ID, I => I.Ignore());

            // Standard pair for Rig, followed by its owner and type pairs.
            MappingExtend.IgnoreAllNonExisting<Rig, VM.DrillBase.Rig>
                (CreateMap<Rig, VM.DrillBase.Rig>());

            MappingExtend.IgnoreAllNonExisting<VM.DrillBase.Rig, Rig>
                (CreateMap<VM.DrillBase.Rig, Rig>()).ForMember(x => x.ID, I => I.Ignore());

            MappingExtend.IgnoreAllNonExisting<RigOwner, VM.DrillBase.RigOwner>
                (CreateMap<RigOwner, VM.DrillBase.RigOwner>());

            MappingExtend.IgnoreAllNonExisting<VM.DrillBase.RigOwner, RigOwner>
                (CreateMap<VM.DrillBase.RigOwner, RigOwner>()).ForMember(x => x.ID, I => I.Ignore());

            MappingExtend.IgnoreAllNonExisting<RigType, VM.DrillBase.RigType>
                (CreateMap<RigType, VM.DrillBase.RigType>());

            MappingExtend.IgnoreAllNonExisting<VM.DrillBase.RigType, RigType>
                (CreateMap<VM.DrillBase.RigType, RigType>()).ForMember(x => x.ID, I => I.Ignore());

            // Standard pair for WellType.
            MappingExtend.IgnoreAllNonExisting<WellType, VM.DrillBase.WellType>
                (CreateMap<WellType, VM.DrillBase.WellType>());

            MappingExtend.IgnoreAllNonExisting<VM.DrillBase.WellType, WellType>
                (CreateMap<VM.DrillBase.WellType, WellType>()).ForMember(x => x.ID, I => I.Ignore());

            // The entity's WellDrillingStatusCategoryID and the view model's
            // WellMilestoneTypeCategoryID have different names, so name matching alone would not
            // link them. MapFrom copies the value across explicitly. For example, an entity with
            // WellDrillingStatusCategoryID 3 yields a view model with WellMilestoneTypeCategoryID
            // 3.
            MappingExtend.IgnoreAllNonExisting<WellMilestoneType, VM.DrillBase.WellMilestoneType>
                (CreateMap<WellMilestoneType, VM.DrillBase.WellMilestoneType>())
                .ForMember(x => x.WellMilestoneTypeCategoryID, I => I.MapFrom(m => m.WellDrillingStatusCategoryID));

            // Reverse of the rename above. WellMilestoneTypeCategoryID is copied into
            // WellDrillingStatusCategoryID, and ID is ignored. The two ForMember calls target
            // different members, so their order does not change the result. Renaming either
            // property requires updating both maps.
            MappingExtend.IgnoreAllNonExisting<VM.DrillBase.WellMilestoneType, WellMilestoneType>
                (CreateMap<VM.DrillBase.WellMilestoneType, WellMilestoneType>()).ForMember(x => x.ID, I => I.Ignore())
                .ForMember(x => x.WellDrillingStatusCategoryID, I => I.MapFrom(m => m.WellMilestoneTypeCategoryID));

            // Standard pair for Well, with no renamed members.
            MappingExtend.IgnoreAllNonExisting<Well, VM.DrillBase.Well>
                (CreateMap<Well, VM.DrillBase.Well>());

            MappingExtend.IgnoreAllNonExisting<VM.DrillBase.Well, Well>
                (CreateMap<VM.DrillBase.Well, Well>()).ForMember(x => x.ID, I => I.Ignore());

            // Standard pair, with the type name used as it stands on both sides.
            MappingExtend.IgnoreAllNonExisting<WellDrillingStauts, VM.DrillBase.WellDrillingStauts>
                (CreateMap<WellDrillingStauts, VM.DrillBase.WellDrillingStauts>());

            MappingExtend.IgnoreAllNonExisting<VM.DrillBase.WellDrillingStauts, WellDrillingStauts>
                (CreateMap<VM.DrillBase.WellDrillingStauts, WellDrillingStauts>()).ForMember(x => x.ID, I => I.Ignore());

            MappingExtend.IgnoreAllNonExisting<WellHole, VM.DrillBase.WellHole>
                (CreateMap<WellHole, VM.DrillBase.WellHole>());

            MappingExtend.IgnoreAllNonExisting<VM.DrillBase.WellHole, WellHole>
                (CreateMap<VM.DrillBase.WellHole, WellHole>()).ForMember(x => x.ID, I => I.Ignore());

            // Standard pair. Unlike WellMilestoneType, it needs no MapFrom, so its members match
            // by name.
            MappingExtend.IgnoreAllNonExisting<WellMilestone, VM.DrillBase.WellMilestone>
                (CreateMap<WellMilestone, VM.DrillBase.WellMilestone>());

            MappingExtend.IgnoreAllNonExisting<VM.DrillBase.WellMilestone, WellMilestone>
                (CreateMap<VM.DrillBase.WellMilestone, WellMilestone>()).ForMember(x => x.ID, I => I.Ignore());

            MappingExtend.IgnoreAllNonExisting<WellReservoir, VM.DrillBase.WellReservoir>
                (CreateMap<WellReservoir, VM.DrillBase.WellReservoir>());

            MappingExtend.IgnoreAllNonExisting<VM.DrillBase.WellReservoir, WellReservoir>
                (CreateMap<VM.DrillBase.WellReservoir, WellReservoir>()).ForMember(x => x.ID, I => I.Ignore());

            // Standard pair for WellMilestoneTypeGroup.
            MappingExtend.IgnoreAllNonExisting<WellMilestoneTypeGroup, VM.DrillBase.WellMilestoneTypeGroup>
            (CreateMap<WellMilestoneTypeGroup, VM.DrillBase.WellMilestoneTypeGroup>());

            MappingExtend.IgnoreAllNonExisting<VM.DrillBase.WellMilestoneTypeGroup, WellMilestoneTypeGroup>
                (CreateMap<VM.DrillBase.WellMilestoneTypeGroup, WellMilestoneTypeGroup>()).ForMember(x => x.ID, I => I.Ignore());

            // Standard pair for Reservoir.
            MappingExtend.IgnoreAllNonExisting<Reservoir, VM.DrillBase.Reservoir>
               (CreateMap<Reservoir, VM.DrillBase.Reservoir>());

            MappingExtend.IgnoreAllNonExisting<VM.DrillBase.Reservoir, Reservoir>
                (CreateMap<VM.DrillBase.Reservoir, Reservoir>()).ForMember(x => x.ID, I => I.Ignore());

            #endregion

            #region Accounting

            #region InvoiceTitle

            // Accounting group. InvoiceTitle is the last pair registered, with the same
            // ID-ignoring write map as every other pair.
            MappingExtend.IgnoreAllNonExisting<InvoiceTitle, VM.Accounting.InvoiceTitle>
                (CreateMap<InvoiceTitle, VM.Accounting.InvoiceTitle>());
            MappingExtend.IgnoreAllNonExisting<VM.Accounting.InvoiceTitle, InvoiceTitle>
                (CreateMap<VM.Accounting.InvoiceTitle, InvoiceTitle>()).ForMember(x => x.ID, I => I.Ignore());

            #endregion

            #endregion

        }
    }
}
