/*
 * Reads user manuals from the database, either as one entity by GUID or as a filtered, deferred
 * query that pairs each manual with the name of its type for display.
 */
using PMIS.Domain.Entities.Manual;
using PMIS.Infrastructure.ViewModels.Manual;
using System;
using System.Linq;

namespace PMIS.Domain.Repository.Manual
{
    public class RepositoryManual : IRepositoryManual
    {
        protected readonly PMISDBContext Context;
        public RepositoryManual(PMISDBContext context)
        {
            Context = context;
        }
        /// <summary>
        /// Returns null when no manual has the GUID.
        /// </summary>
        public Entities.Manual.Manual GetByGUID(Guid GUID)
        {
            return Context.Manuals.Where(w => w.GUID == GUID).FirstOrDefault();
        }
        /// <summary>
        /// A ManualTypeID of zero or less drops the type filter, and AllData false keeps only
        /// manuals that are not disabled. So (0, false) gives the enabled manuals of every type and
        /// (3, true) gives all manuals of type 3. The inner join leaves out any manual whose type
        /// row is missing.
        /// </summary>
        public IQueryable<Infrastructure.ViewModels.Manual.Manual> GetByManualTypeID(int ManualTypeID, bool AllData)
        {
            return (from manual in Context.Manuals
                    join manualType in Context.ManualTypes on manual.ManualTypeID equals manualType.ID
                    where (ManualTypeID > 0 ? manual.ManualTypeID == ManualTypeID : true) && (AllData == false ? manual.ManualDisabled == false : true)
                    select new Infrastructure.ViewModels.Manual.Manual
                    {
                        GUID = manual.GUID,
                        Name = manual.Name,
                        ManualDescription = manual.ManualDescription,
                        ManualDate = manual.ManualDate,
                        ManualTypeID = manual.ManualTypeID,
                        ManualFileName = manual.ManualFileName,
                        ManualFilePath = manual.ManualFilePath,
                        ManualDisabled = manual.ManualDisabled,
                        ManualTypeName = manualType.Name
                    }).AsQueryable();
        }
    }
}
