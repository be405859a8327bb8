namespace PMIS.Domain.Repository.DataWarehouse
{
    public interface IRepositoryProjectPeriodActualProgress
    {
        /// <summary>
        /// محاسبه تاریخ پشت برنامه در سطح 3
        /// </summary>
        /// <param name="ProjectReportID">آی دی گزارش</param>
        /// <param name="IsWbs">آیا سطح او بی اس محاسبه شود یا داده های پایه؟</param>
        /// <param name="UserTypeVersion">ورژن گروه کاربری</param>
        /// <returns></returns>
        string CalcTimeBehindLevel3(int ProjectReportID, bool IsWbs, int UserTypeVersion);

        /// <summary>
        /// Takes the same parameters as level 3: report ID, WBS or base-data source, and user group
        /// version.
        /// </summary>
        string CalcTimeBehindLevel2(int ProjectReportID, bool IsWbs, int UserTypeVersion);

        /// <summary>
        /// Same parameters as the other levels, and the result also comes back as a string.
        /// </summary>
        string CalcTimeBehindLevel1(int ProjectReportID, bool IsWbs, int UserTypeVersion);
    }
}
