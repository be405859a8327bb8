using PMIS.Domain.Entities.Problem;
using System;
using System.Linq;

namespace PMIS.Domain.Repository.Problem
{
    public class RepositorySolution: IRepositorySolution
    {
        protected readonly PMISDBContext Context;
        public RepositorySolution(PMISDBContext context)
        {
            Context = context;
        }
        public Solution GetByGUID(Guid GUID)
        {
            return Context.Solutions.Where(w => w.GUID == GUID).FirstOrDefault();
        }
    }
}
