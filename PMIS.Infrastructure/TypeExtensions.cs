/*
 * Extension helpers that turn loosely typed values, such as database cells that may be null or
 * DBNull, into strings, numbers, GUIDs and dates. They also convert dates between Gregorian and
 * Persian (Shamsi) text, and copy lists into DataTables. The numeric helpers share one path: null
 * or DBNull gives zero, and otherwise the value's ToString text is trimmed and parsed with
 * NumberStyles.Any in the current culture. Text that fails to parse or exceeds the target range
 * also gives zero, so a real zero and bad input look alike. No helper keeps state.
 */
using DNTPersianUtils.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace PMIS.Infrastructure
{

    public static class MyType
    {
        /// <summary>
        /// Hashes the text's UTF-8 bytes with MD5 and returns the 16-byte digest as 32 lowercase
        /// hex characters, after stripping the dashes BitConverter puts between bytes.
        /// </summary>
        public static string MD5(this string password)
        {
            var bytes = new UTF8Encoding().GetBytes(password);
            var hash = System.Security.Cryptography.MD5.Create().ComputeHash(bytes);
            return BitConverter.ToString(hash).Replace("-", string.Empty).ToLower();
        }
        public static float CFloat(this object oValue)
        {
            if (oValue == null || Convert.IsDBNull(oValue))
                return 0;

            var strParam = oValue.ToString().Trim();

            double sngTemp = 0;
            if (double.TryParse(strParam, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture, out sngTemp))
            {

                // A double beyond float range, such as "1e39", gives 0 instead of infinity;
                // in-range values are rounded to float precision by the cast.
                if (sngTemp <= Single.MaxValue && sngTemp >= Single.MinValue)
                    return (float)sngTemp;
                else
                    return 0;
            }
            else
                return 0;
        }

        public static decimal CDecimal(this object oValue)
        {
            if (oValue == null || Convert.IsDBNull(oValue))
                return 0;

            var strParam = oValue.ToString().Trim();

            decimal sngTemp = 0;
            if (decimal.TryParse(strParam, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture, out sngTemp))
            {

                if (sngTemp <= decimal.MaxValue && sngTemp >= decimal.MinValue)
                    return sngTemp;
                else
                    return 0;
            }
            else
                return 0;
        }

        /// <summary>
        /// No trimming here, unlike the numeric helpers.
        /// </summary>
        public static string CString(this object oValue)
        {
            if (oValue == null || Convert.IsDBNull(oValue))
            {
                return "";
            }
            return oValue.ToString();
        }

        public static int CInt(this object oValue)
        {
            if (oValue == null || Convert.IsDBNull(oValue))
                return 0;

            var strParam = oValue.ToString().Trim();
            double sngTemp = 0;
            if (double.TryParse(strParam, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture, out sngTemp))
            {
                // The cast truncates toward zero: "12.7" gives 12 and "-3.9" gives -3, while
                // "3000000000", beyond int range, gives 0.
                if (sngTemp <= int.MaxValue && sngTemp >= int.MinValue)
                    return (int)sngTemp;
                else
                    return 0;
            }
            else
                return 0;
        }

        public static bool CBool(this object oValue)
        {

            if (oValue == null || Convert.IsDBNull(oValue))
                return false;

            // No parsing here: the object must already be a boxed bool, so the string "true" or
            // the int 1 throws InvalidCastException.
            return (bool)oValue;
        }
        public static long CLong(this object oValue)
        {
            if (oValue == null || Convert.IsDBNull(oValue))
                return 0;

            var strParam = oValue.ToString().Trim();
            double sngTemp = 0;
            if (double.TryParse(strParam, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture, out sngTemp))
            {
                if (sngTemp <= long.MaxValue && sngTemp >= long.MinValue)
                    return (long)sngTemp;
                else
                    return 0;
            }
            else
                return 0;
        }
        public static Guid CGuid(this object oValue)
        {
            if (oValue == null || Convert.IsDBNull(oValue))
                return Guid.Empty;

            var strParam = oValue.ToString().Trim();
            Guid sngTemp = Guid.Empty;
            // Any text Guid.TryParse rejects, including empty text, gives Guid.Empty.
            if (Guid.TryParse(strParam, out sngTemp))
            {

                return sngTemp;
            }
            else
                return Guid.Empty;
        }

        public static string CPersian(this object oValue)
        {
            // Null or DBNull gives null here, not the empty string CString returns.
            if (oValue == null || Convert.IsDBNull(oValue))
                return null;
            // DateTime.Parse reads the current culture and throws FormatException on unreadable
            // text rather than falling back to a default.
            DateTime iDateTime = DateTime.Parse(oValue.ToString());

            var pc = new PersianCalendar();

            // Month and day are zero-padded to two digits but the year is not; 21 March 2021 gives
            // "1400/01/01".
            return string.Format("{0}/{1}/{2}",
                pc.GetYear(iDateTime),
                (pc.GetMonth(iDateTime) < 10 ? "0" + pc.GetMonth(iDateTime).ToString().Trim() : pc.GetMonth(iDateTime).ToString()),
                (pc.GetDayOfMonth(iDateTime) < 10 ? "0" + pc.GetDayOfMonth(iDateTime).ToString().Trim() : pc.GetDayOfMonth(iDateTime).ToString().Trim()));
        }

        public static string CGregorian(this object oValue)
        {
            // Reads the text as a Persian date with DNTPersianUtils and returns the result's
            // default ToString text, so the output format follows the current culture; a null
            // argument throws at oValue.ToString().
            return PersianDateTimeUtils.ToGregorianDateTime(oValue.ToString(), false).ToString();
        }

        public static DataTable ToDataTable<T>(this IList<T> list)
        {
            // Only this overload checks for null; arguments typed as List<T>, IList<T> or arrays
            // bind here, so a null list returns null.
            if (list == null)
                return null;
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(typeof(T));
            DataTable table = new DataTable();
            for (int i = 0; i < props.Count; i++)
            {
                PropertyDescriptor prop = props[i];
                // Nullable<X> is unwrapped to X because DataTable columns cannot be nullable value
                // types; columns follow the declared T, not each item's runtime type.
                table.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);
            }
            // Rows.Add copies the values into a new row, so reusing one buffer for every item
            // leaves earlier rows intact.
            object[] values = new object[props.Count];
            foreach (T item in list)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    // Null becomes DBNull.Value, the DataTable marker for a missing cell.
                    values[i] = props[i].GetValue(item) ?? DBNull.Value;
                }
                table.Rows.Add(values);
            }
            return table;
        }
        /// <summary>
        /// Same copy without a null check, so a null sequence throws on enumeration; an empty one
        /// gives a table with columns and no rows.
        /// </summary>
        public static DataTable ToDataTable<T>(this IEnumerable<T> list)
        {
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(typeof(T));
            DataTable table = new DataTable();
            for (int i = 0; i < props.Count; i++)
            {
                PropertyDescriptor prop = props[i];
                table.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);
            }
            object[] values = new object[props.Count];
            foreach (T item in list)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    values[i] = props[i].GetValue(item) ?? DBNull.Value;
                }
                table.Rows.Add(values);
            }
            return table;
        }

        /// <summary>
        /// Same body as CGregorian.
        /// </summary>
        public static string CRTL2LTR(this object oValue)
        {
            return PersianDateTimeUtils.ToGregorianDateTime(oValue.ToString(), false).ToString();
        }
    }



}
