/*
 * Pairs one user GUID with lists of operation IDs and project GUIDs under a single Granted flag,
 * which falls back to false.
 */
using System;
using System.Collections.Generic;

namespace PMIS.Infrastructure.ViewModels.Athuntication.UserOperation
{
    public class NewUserOperation
    {
        public Guid UserGUID { get; set; }
        public List<int> SoftwareOperationIDs { get; set; }
        public List<Guid> ProjectGUIDs { get; set; }
        public bool Granted { get; set; } 
    }
}
