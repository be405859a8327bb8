/*
 * Links one user GUID to lists of integer project IDs and software IDs, using int project IDs
 * rather than GUIDs.
 */
using System;
using System.Collections.Generic;

namespace PMIS.Infrastructure.ViewModels.Athuntication.UserProject
{
    public class NewUserProject
    {
        public Guid UserGUID { get; set; }
        public List<int> ProjectIDs { get; set; }
        public List<int> SoftwareIDs { get; set; }
    }
}
