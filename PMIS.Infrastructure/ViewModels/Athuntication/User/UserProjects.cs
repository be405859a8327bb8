/*
 * Assigns a list of project GUIDs to one user GUID for one software.
 */
using System;
using System.Collections.Generic;

namespace PMIS.Infrastructure.ViewModels.Athuntication.User
{
    public class UserProjects
    {
        public Guid UserGUID { get; set; }
        public List<Guid> ProjectGUIDs { get; set; }
        public int SoftwareID { get; set; }
    }
}
