/*
 * Nests DashboardKPI inside Dashboard, holding decimal SPI values for the current and previous
 * reports.
 */
namespace PMIS.Infrastructure.ViewModels.Dashboard
{
    public class Dashboard
    {
        public class DashboardKPI
        {
            public decimal SPICurrentReport { get; set; }
            public decimal SPIPreviousReport { get; set; }
        }
    }
}
