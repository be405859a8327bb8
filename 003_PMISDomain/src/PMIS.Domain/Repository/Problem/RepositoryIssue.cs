using PMIS.Domain.Entities.Problem;
using System;
using System.Linq;

namespace PMIS.Domain.Repository.Problem
{
    public class RepositoryIssue : IRepositoryIssue
    {
        protected readonly PMISDBContext Context;
        public RepositoryIssue(PMISDBContext context)
        {
            Context = context;
        }
        public Issue GetByGUID(Guid GUID)
        {
            return Context.Issues.Where(w => w.GUID == GUID).FirstOrDefault();
        }
    }
}
