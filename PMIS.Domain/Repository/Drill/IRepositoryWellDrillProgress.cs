/*
 * Defines how weekly drill progress for a project is read and saved: a caller loads one week's
 * progress set, can ask for that week's percentages, and passes an edited set back.
 */
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.Drill;
using System;

namespace PMIS.Domain.Repository.Drill
{
    public interface IRepositoryWellDrillProgress
    {
        WellDrillProgressGeneral GetAllByProjectGUIDWeeklyReportGUID(Guid ProjectGUID, Guid WeeklyReportGUID, Guid UserGUID, int ViewForUserType);
        CurrentWeekPercent GetCurrentWeekPercents(Guid ProjectGUID, Guid WeeklyReportGUID, Guid UserGUID);
        /// <summary>
        /// Takes the same WellDrillProgressGeneral shape that the read returns, and reports the
        /// outcome as an ErrorMessage rather than a count.
        /// </summary>
        ErrorMessage SaveData(WellDrillProgressGeneral WellDrillProgressGeneral);
    }
}
