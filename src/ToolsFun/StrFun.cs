using System.Globalization;

namespace ToolsFun
{
    /// <summary>
    /// Text to number in the manner of C's atof and atoi: what is not a number gives 0.
    /// </summary>
    public static class StrFun
    {
        public static double atof(string value)
        {
            double result;
            return double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        public static int atoi(object value)
        {
            return value == null ? 0 : atoi(value.ToString());
        }

        public static int atoi(this string value)
        {
            int result;
            return int.TryParse((value ?? "").Trim(), out result) ? result : 0;
        }

        public static int GetInt(this string value)
        {
            return atoi(value);
        }
    }
}
