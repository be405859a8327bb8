/*
 * Defines the same read, percentages and save contract as drill progress, but for weekly well
 * status reports.
 */
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.Drill;
using System;

namespace PMIS.Domain.Repository.Drill
{
    public interface IRepositoryWellStatusReport
    {
        /// <summary>
        /// The ViewForUserType integer is passed straight through, so the same project and week can
        /// be read differently depending on its value.
        /// </summary>
        WellStatusReportGeneral GetAllByProjectGUIDWeeklyReportGUID(Guid ProjectGUID, Guid WeeklyReportGUID, Guid UserGUID,int ViewForUserType);
        CurrentWeekPercent GetCurrentWeekPercents(Guid ProjectGUID, Guid WeeklyReportGUID, Guid UserGUID);
        ErrorMessage SaveData(WellStatusReportGeneral WellStatusReportGeneral);
    }
}
