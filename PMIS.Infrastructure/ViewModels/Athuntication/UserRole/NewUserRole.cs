/*
 * Assigns a list of role IDs across a list of project GUIDs to one user GUID.
 */
using System;
using System.Collections.Generic;

namespace PMIS.Infrastructure.ViewModels.Athuntication.UserRole
{
    public class NewUserRole
    {
        public Guid UserGUID { get; set; }
        public List<int> RoleIDs { get; set; }
        public List<Guid> ProjectGUIDs { get; set; }
    }
}
