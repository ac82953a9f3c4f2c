using UI.tsbReports.Web;

namespace ShareFunc.Library
{
    public static class WebDateFun
    {
        /// <summary>
        /// An ROC date (113/03/05), moved on by addDays, as the AD text "yyyy/MM/dd"; "" when the
        /// text is not a date.
        /// </summary>
        public static string StrToDate(string rocDate, int addDays)
        {
            return DBConver.ToADDate(DBConver.ToDate(rocDate)?.AddDays(addDays));
        }
    }
}
