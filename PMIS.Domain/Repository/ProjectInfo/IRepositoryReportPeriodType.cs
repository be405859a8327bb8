/*
 * Returns the report period type that applies to one project.
 */
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.BaseTable;
using System;

namespace PMIS.Domain.Repository.ProjectInfo
{
    public interface IRepositoryReportPeriodType
    {
        ReportPeriodType GetReportPeriodTypeByProjectGUID(Guid ProjectGUID);
    }
}
