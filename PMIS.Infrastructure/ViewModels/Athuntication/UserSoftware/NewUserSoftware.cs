/*
 * Assigns a list of software IDs to one user GUID; the list stays null until set.
 */
using System;
using System.Collections.Generic;

namespace PMIS.Infrastructure.ViewModels.Athuntication.UserSoftware
{
    public class NewUserSoftware
    {
        public Guid UserGUID { get; set; }
        public List<int> SoftwareIDs { get; set; }
    }
}
