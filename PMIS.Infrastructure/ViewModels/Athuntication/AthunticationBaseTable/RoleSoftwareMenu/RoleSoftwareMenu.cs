/*
 * Ties a user GUID and a list of role IDs to one software and one menu item; RoleIDs stays null
 * until set.
 */
using System;
using System.Collections.Generic;

namespace PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.RoleSoftwareMenu
{
    public class RoleSoftwareMenu
    {
        public Guid UserGUID { get; set; }
        public List<int> RoleIDs { get; set; }
        public int SoftwareID { get; set; }
        public int SoftwareMenuID { get; set; }
    }
}
