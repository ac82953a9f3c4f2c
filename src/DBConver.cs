using System;
using System.Globalization;

namespace UI.tsbReports.Web
{
    /// <summary>
    /// Conversions between the ROC dates typed on the pages (yyy/MM/dd, year less 1911), AD dates
    /// and the numbers read from the reports' rows.
    /// </summary>
    public static class DBConver
    {
        public static string ToRocDate(DateTime date)
        {
            return (date.Year - 1911).ToString("000") + date.ToString("'/'MM'/'dd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 113/03/05 gives 2024-03-05; text that is not an ROC date gives null.
        /// </summary>
        public static DateTime? ToDate(string rocDate)
        {
            string[] parts = (rocDate ?? "").Trim().Split('/');
            int year, month, day;
            if (parts.Length != 3 || !int.TryParse(parts[0], out year) || !int.TryParse(parts[1], out month) || !int.TryParse(parts[2], out day))
                return null;
            try
            {
                return new DateTime(year + 1911, month, day);
            }
            catch (ArgumentOutOfRangeException)
            {
                return null;
            }
        }

        public static string ToADDate(DateTime? date)
        {
            return date.HasValue ? date.Value.ToString("yyyy'/'MM'/'dd", CultureInfo.InvariantCulture) : "";
        }

        public static short ToShort(object value)
        {
            return Convert.ToInt16(value);
        }

        /// <summary>
        /// Empty text, null and DBNull count as 0.
        /// </summary>
        public static decimal ToDecimal(object value)
        {
            decimal result;
            if (value == null || value == DBNull.Value || !decimal.TryParse(value.ToString(), NumberStyles.Number, CultureInfo.InvariantCulture, out result))
                return 0;
            return result;
        }

        public static int ToInt(string value)
        {
            int result;
            return int.TryParse(value, out result) ? result : 0;
        }
    }
}
