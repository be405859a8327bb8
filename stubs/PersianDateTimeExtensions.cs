// Stand-in for the package PersianDateTime.Core (not served here): only DateTime.ToPersianDateString(),
// which GeneralController.GetDate calls. Returns "yyyy/MM/dd" in the Persian calendar.
using System;
using System.Globalization;

namespace PersianDateTime.Core
{
    public static class PersianDateTimeExtensions
    {
        public static string ToPersianDateString(this DateTime dateTime)
        {
            var pc = new PersianCalendar();
            return string.Format("{0:0000}/{1:00}/{2:00}", pc.GetYear(dateTime), pc.GetMonth(dateTime), pc.GetDayOfMonth(dateTime));
        }
    }
}
