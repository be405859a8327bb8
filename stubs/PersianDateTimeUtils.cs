// Stand-in for the package DNTPersianUtils.Core (not served here): only PersianDateTimeUtils.ToGregorianDateTime,
// which PMIS.Infrastructure's MyType.CGregorian and CRTL2LTR call. Converts "yyyy/MM/dd[ HH:mm[:ss]]" with PersianCalendar.
using System;
using System.Globalization;

namespace DNTPersianUtils.Core
{
    public static class PersianDateTimeUtils
    {
        public static DateTime? ToGregorianDateTime(this string persianDateTime, bool convertToUtc = false)
        {
            if (string.IsNullOrWhiteSpace(persianDateTime))
                return null;
            var digits = new char[persianDateTime.Length];
            for (int i = 0; i < digits.Length; i++)
            {
                char c = persianDateTime[i];
                digits[i] = char.IsDigit(c) ? (char)('0' + (int)char.GetNumericValue(c)) : c;
            }
            var parts = new string(digits).Trim().Split(new[] { ' ', 'T' }, 2, StringSplitOptions.RemoveEmptyEntries);
            var date = parts[0].Split('/', '-');
            if (date.Length != 3 || !int.TryParse(date[0], out int year) || !int.TryParse(date[1], out int month) || !int.TryParse(date[2], out int day))
                return null;
            var time = TimeSpan.Zero;
            if (parts.Length > 1 && !TimeSpan.TryParse(parts[1], CultureInfo.InvariantCulture, out time))
                return null;
            try
            {
                var result = new PersianCalendar().ToDateTime(year, month, day, 0, 0, 0, 0).Add(time);
                return convertToUtc ? result.ToUniversalTime() : result;
            }
            catch (ArgumentOutOfRangeException)
            {
                return null;
            }
        }
    }
}
