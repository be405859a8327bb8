/*
 * Holds the days and minutes left until a start and until an end, as four integers.
 */
namespace PMIS.Infrastructure.ViewModels.WeeklyReport
{
   public class TimeToEnd
    {
        public int DayToStart { get; set; }
        public int MinToStart { get; set; }
        public int DayToEnd { get; set; }
        public int MinToEnd { get; set; }
    }
   
}
