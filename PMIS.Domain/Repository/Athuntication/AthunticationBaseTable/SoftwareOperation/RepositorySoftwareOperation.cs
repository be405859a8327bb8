/*
 * Reads software operations from the EF Core context and turns them into view-model records that
 * also carry the parent form and software. GetAll returns a query that has not run yet, so any
 * filtering or paging a caller adds to it runs in the database. Get runs at once for a single ID.
 * Both methods read through the context passed to the constructor.
 */
using Microsoft.EntityFrameworkCore.ChangeTracking;
using PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareOperation;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using PMIS.Domain.Entities.Athuntication.AthunticationBaseTable;

namespace PMIS.Domain.Repository.Athuntication.AthunticationBaseTable.SoftwareOperation
{
    public class RepositorySoftwareOperation : IRepositorySoftwareOperation
    {
        protected readonly PMISDBContext Context;

        public RepositorySoftwareOperation(PMISDBContext context)
        {
            this.Context = context;
        }
        public IQueryable<PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareOperation.SoftwareOperation> GetAll()
        {
            // These are inner joins, so an operation is left out if its form row or that form's
            // software row is missing.
            return from SoftwareOperation in Context.SoftwareOperations
                   join SoftwareForm in Context.SoftwareForms on SoftwareOperation.SoftwareFormID equals SoftwareForm.ID
                   join Software in Context.Softwares on SoftwareForm.SoftwareID equals Software.ID
                   select new PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareOperation.SoftwareOperation
                   {
                       ID = SoftwareOperation.ID,
                       Name = SoftwareOperation.Name,
                       AlertNote=SoftwareOperation.AlertNote,
                       SoftwareID = Software.ID,
                       SoftwareName = Software.Name,
                       SoftwareFormID = SoftwareForm.ID,
                       SoftwareFormName = SoftwareForm.Name
                       
                   };
        }
        public PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareOperation.SoftwareOperation Get(int ID)
        {
            // Only the form is joined here, so SoftwareName and SoftwareFormName keep their
            // default values. SoftwareID comes from the form's own field. FirstOrDefault returns
            // null when no operation has this ID.
            return (from SoftwareOperation in Context.SoftwareOperations
                    join SoftwareForm in Context.SoftwareForms on SoftwareOperation.SoftwareFormID equals SoftwareForm.ID
                    where SoftwareOperation.ID == ID
                    select new PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareOperation.SoftwareOperation
                    {
                        ID = SoftwareOperation.ID,
                        Name = SoftwareOperation.Name,
                        AlertNote=SoftwareOperation.AlertNote,
                        SoftwareID = SoftwareForm.SoftwareID,
                        SoftwareFormID = SoftwareForm.ID,
                        
                    }).FirstOrDefault();

        }
        
    }
}
