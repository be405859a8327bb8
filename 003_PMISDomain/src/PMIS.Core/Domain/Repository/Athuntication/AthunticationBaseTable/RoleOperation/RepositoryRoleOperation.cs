using Microsoft.EntityFrameworkCore;
using PMIS.Database;
using System;
using System.Data.SqlClient;
using System.Linq;

namespace PMIS.Domain.Repository.Athuntication.AthunticationBaseTable.RoleOperation
{
    public class RepositoryRoleOperation : IRepositoryRoleOperation
    {
        protected readonly PMISDBContext Context;

        public RepositoryRoleOperation(PMISDBContext context)
        {
            Context = context;
        }

        public bool CheckForExist(long RoleID, long SoftwareOperationID)
        {
            return Context.RoleOperations.Where(w => w.RoleID == RoleID && w.SoftwareOperationID == SoftwareOperationID).Count() > 0;
        }
    }
}
