/*
 * Reads the links between wells and reservoirs. GetByWellGUID returns every reservoir, each
 * flagged with whether the given well is linked to it and, on linked rows, which reservoir is the
 * well's target.
 */
using Microsoft.EntityFrameworkCore;
using PMIS.Domain.Entities.DrillBase;
using PMIS.Infrastructure.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PMIS.Domain.Repository.DrillBase
{
    public class RepositoryWellReservoir : IRepositoryWellReservoir
    {
        protected readonly PMISDBContext Context;
        public RepositoryWellReservoir(PMISDBContext context)
        {
            Context = context;
        }

        public WellReservoir GetByGUID(Guid GUID)
        {
            return Context.WellReservoirs.Where(w => w.GUID == GUID).FirstOrDefault();
        }
        public List<PMIS.Infrastructure.ViewModels.DrillBase.WellReservoir> GetByWellGUID(Guid WellGUID)
        {
            // Every reservoir starts unselected, so the returned list always covers all
            // reservoirs, including those the well is not linked to.
            var result = Context.Reservoirs.Select(s => new PMIS.Infrastructure.ViewModels.DrillBase.WellReservoir()
            {
                ReservoirID = s.ID,
                ReservoirName = s.Name,
                isSelected = false
            }).ToList();
            // Loads only the reservoir IDs and target flags for this well into memory, so the loop
            // below makes no further database calls.
            var RResult = Context.WellReservoirs.Join(Context.Wells, WellReservoir => WellReservoir.WellID, Well => Well.ID, (WellReservoir, Well) => new { WellReservoir, Well })
            .Where(h => h.Well.GUID == WellGUID)
            .Select(h => new { h.WellReservoir.ReservoirID, h.WellReservoir.isTarget })
            .ToList();
            // If more than one link is flagged as target, the first one returned wins; a
            // TargetReservoirID of 0 means no target.
            var TargetReservoir = RResult.Where(w => w.isTarget).FirstOrDefault();
            var TargetReservoirID = 0;
            if (TargetReservoir != null)
            {
                TargetReservoirID = TargetReservoir.ReservoirID;
            }


            // For example, with reservoirs 1 and 2 and the well linked only to 2 as its target,
            // row 2 becomes selected with TargerReservoirID 2, and row 1 stays unselected with the
            // default value.
            foreach (var ReservoirType in result)
            {
                if (RResult.Where(w => w.ReservoirID == ReservoirType.ReservoirID).FirstOrDefault() != null)
                {
                    ReservoirType.isSelected = true;
                    ReservoirType.TargerReservoirID = TargetReservoirID;
                }
            }
            // Sorting happens after the rows are marked, so the order is by name only.
            return result = result.OrderBy(x => x.ReservoirName).ToList();
        }


    }
}
