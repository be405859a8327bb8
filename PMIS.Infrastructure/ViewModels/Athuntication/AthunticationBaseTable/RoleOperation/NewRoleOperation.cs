/*
 * Carries lists of role IDs and operation IDs; both lists stay null unless assigned.
 */
using System.Collections.Generic;

namespace PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.RoleOperation
{
    public class NewRoleOperation
    {
        public List<int> RoleIDs { get; set; }
        public List<int> SoftwareOperationIDs { get; set; }
    }
}
