/*
 * Records three separate confirmations on a weekly-report comment: executor, contractor and MC.
 */
using PMIS.Infrastructure.ViewModels;
using PMIS.Infrastructure.ViewModels.WeeklyReport;

namespace PMIS.Domain.Repository.WR_Comment
{
    public interface IRepositoryWR_Comment
    {
        /// <summary>
        /// All three methods take the same WR_Comment type and return an ErrorMessage, and only the
        /// method chosen says which role is confirming.
        /// </summary>
        ErrorMessage SaveExecutorConfirm(PMIS.Infrastructure.ViewModels.WeeklyReport.WR_Comment WR_Comment);
        ErrorMessage SaveContractorConfirm(PMIS.Infrastructure.ViewModels.WeeklyReport.WR_Comment WR_Comment);
        ErrorMessage SaveMCConfirm(PMIS.Infrastructure.ViewModels.WeeklyReport.WR_Comment WR_Comment);
    }
}
