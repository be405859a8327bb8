/*
 * Reads software menus and works out which menus roles can reach. Menus link to software only
 * through their menu group, so every method joins the group before it can filter by software or
 * name it. Role access comes from RoleSoftwareMenus rows: GetRoleSoftwareMenus uses them to list
 * the roles for one menu, and GetByRoleIDSoftwareID uses them to build the menu set for a set of
 * roles.
 */
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace PMIS.Domain.Repository.Athuntication.AthunticationBaseTable.SoftwareMenu
{
    using PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareMenu;

    public class RepositorySoftwareMenu : IRepositorySoftwareMenu
    {
        protected readonly PMISDBContext Context;

        public RepositorySoftwareMenu(PMISDBContext context)
        {
            Context = context;
        }

        public IQueryable<SoftwareMenu> GetAll()
        {
            // Returns a deferred query, and the inner joins drop menus whose group or whose
            // group's software is missing.
            return (from SoftwareMenu in Context.SoftwareMenus
                    join SoftwareMenuGroup in Context.SoftwareMenuGroups on SoftwareMenu.SoftwareMenuGroupID equals SoftwareMenuGroup.ID
                    join Software in Context.Softwares on SoftwareMenuGroup.SoftwareID equals Software.ID
                    select new SoftwareMenu()
                    {
                        ID = SoftwareMenu.ID,
                        Name = SoftwareMenu.Name,
                        EnglishName = SoftwareMenu.EnglishName,
                        SortedItem = SoftwareMenu.SortedItem,
                        Icon = SoftwareMenu.Icon,
                        RouteURL = SoftwareMenu.RouteURL,
                        SoftwareID = Software.ID,
                        SoftwareName = Software.Name,
                        SoftwareMenuGroupID = SoftwareMenuGroup.ID,
                        SoftwareMenuGroupName = SoftwareMenuGroup.Name
                    }
                    );
        }

        public SoftwareMenu Get(int ID)
        {
            // Fetches one menu by ID, or null when it is absent or its group is missing.
            // SoftwareID is read from the group, and SoftwareName and SoftwareMenuGroupName are
            // left unset.
            return (from SoftwareMenu in Context.SoftwareMenus
                    join SoftwareMenuGroup in Context.SoftwareMenuGroups on SoftwareMenu.SoftwareMenuGroupID equals SoftwareMenuGroup.ID
                    where SoftwareMenu.ID == ID
                    select new SoftwareMenu()
                    {
                        ID = SoftwareMenu.ID,
                        Name = SoftwareMenu.Name,
                        EnglishName = SoftwareMenu.EnglishName,
                        Icon = SoftwareMenu.Icon,
                        RouteURL = SoftwareMenu.RouteURL,
                        SortedItem = SoftwareMenu.SortedItem,
                        SoftwareID = SoftwareMenuGroup.SoftwareID,
                        SoftwareMenuGroupID = SoftwareMenuGroup.ID
                    }
                    ).FirstOrDefault();
        }

        public List<int> GetRoleSoftwareMenus(int SoftwareMenuID, int SoftwareID)
        {
            // Lists the IDs of roles granted this menu, limited to roles of the given software. A
            // role appears once per matching RoleSoftwareMenus row.
            return (from RoleSoftwareMenu in Context.RoleSoftwareMenus
             join Role in Context.Roles on RoleSoftwareMenu.RoleID equals Role.ID
             where RoleSoftwareMenu.SoftwareMenuID == SoftwareMenuID &&
                   Role.SoftwareID == SoftwareID
             select Role.ID).ToList();
        }

        public List<SoftwareMenuForGenerate> GetByRoleIDSoftwareID(List<int> RoleID, int SoftwareID)
        {
            // Collects the menus granted to any of the given roles within one software, and an
            // empty role list gives an empty result. Distinct runs in the query and merges rows
            // with identical field values, so a menu granted to three of the roles appears once.
            // The projection carries no menu ID, so separate menus with the same fields also
            // merge.
            return (from RoleSoftwareMenu in Context.RoleSoftwareMenus
                    join SoftwareMenu in Context.SoftwareMenus on RoleSoftwareMenu.SoftwareMenuID equals SoftwareMenu.ID
                    join SoftwareMenuGroup in Context.SoftwareMenuGroups on SoftwareMenu.SoftwareMenuGroupID equals SoftwareMenuGroup.ID
                    where RoleID.Contains(RoleSoftwareMenu.RoleID) &&
                          SoftwareMenuGroup.SoftwareID == SoftwareID
                    select new SoftwareMenuForGenerate()
                    {
                        SoftwareMenuName = SoftwareMenu.Name,
                        Icon = SoftwareMenu.Icon,
                        RouteURL = SoftwareMenu.RouteURL,
                        SortedItem = SoftwareMenu.SortedItem,
                        SoftwareMenuGroupID = SoftwareMenuGroup.ID,
                        SoftwareMenuGroupName = SoftwareMenuGroup.Name,
                        SoftwareMenuGroupIcon = SoftwareMenuGroup.Icon,
                        SoftwareMenuGroupRouteURL = SoftwareMenuGroup.RouteURL,
                        SoftwareMenuGroupSortedItem = SoftwareMenuGroup.SortedItem
                    }).Distinct().ToList();
        }

    }
}
