/*
 * Declares read access to software menus. It offers a composable IQueryable, a single menu by
 * integer ID, a list of integer IDs for one menu within one software, and menu rows for
 * generation.
 */
using PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareMenu;
using System.Collections.Generic;
using System.Linq;

namespace PMIS.Domain.Repository.Athuntication.AthunticationBaseTable.SoftwareMenu
{
    public interface IRepositorySoftwareMenu
    {
        IQueryable<PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareMenu.SoftwareMenu> GetAll();
        PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareMenu.SoftwareMenu Get(int ID);
        List<int> GetRoleSoftwareMenus(int SoftwareMenuID, int SoftwareID);
        /// <summary>
        /// Takes a list of role IDs, so the menus for several roles can be gathered in one call for
        /// one software.
        /// </summary>
        List<SoftwareMenuForGenerate> GetByRoleIDSoftwareID(List<int> RoleID, int SoftwareID);
    }
}
