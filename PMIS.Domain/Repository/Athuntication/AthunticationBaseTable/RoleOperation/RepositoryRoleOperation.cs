/*
 * Serves the links between roles and software operations. It offers an existence test for one
 * pairing and a composable listing that carries role, software and operation names.
 */
using Microsoft.EntityFrameworkCore;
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
            // True when at least one link row pairs this role with this operation, and duplicate
            // rows still give true.
            return Context.RoleOperations.Where(w => w.RoleID == RoleID && w.SoftwareOperationID == SoftwareOperationID).Count() > 0;
        }

        public IQueryable<Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.RoleOperation.RoleOperation> GetAll()
        {
            // Software is reached through the role, not the operation. A link is left out when its
            // role, the role's software or its operation has no matching row. Nothing runs until
            // the caller enumerates the query.
            return from RoleOperation in Context.RoleOperations
                   join Role in Context.Roles on RoleOperation.RoleID equals Role.ID
                   join Software in Context.Softwares on Role.SoftwareID equals Software.ID
                   join SoftwareOperation in Context.SoftwareOperations on RoleOperation.SoftwareOperationID equals SoftwareOperation.ID
                   select new Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.RoleOperation.RoleOperation()
                   {
                       ID = RoleOperation.ID,
                       RoleID = Role.ID,
                       RoleName = Role.Name,
                       SoftwareID = Software.ID,
                       SoftwareName = Software.Name,
                       SoftwareOperationID = SoftwareOperation.ID,
                       SoftwareOperationName = SoftwareOperation.Name
                   };
        }
    }
}
