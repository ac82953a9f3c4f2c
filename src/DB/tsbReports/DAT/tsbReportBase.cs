using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace DB.tsbReports.DAT
{
    /// <summary>
    /// What the report queries share: the search filter over the cases (tsbCase c), the sums of
    /// a case's dated payments, and the memo and attachment look-ups of 01 and 02.
    /// </summary>
    public abstract class tsbReportBase
    {
        /// <summary>
        /// The search keys that are columns of tsbCase; the others (StartDate, MonthType ...) come
        /// to the query as arguments.
        /// </summary>
        private static readonly string[] SearchColumns = { "tsbYear", "tsbPlanCode", "tsbCityName", "tsbPayeeRoleType",
            "tsbBgtUnitNo", "tsbMarkUnitNo", "tsbMarkUserNo", "tsbApplyWordNum", "tsbOutlayCode", "tsbPayeeName" };

        protected List<object> Parameters = new List<object>();

        protected string Parameter(string name, object value)
        {
            Parameters.Add(name);
            Parameters.Add(value);
            return name;
        }

        /// <summary>
        /// " AND c.column = @s_column" for each non-empty search value whose key is a column.
        /// </summary>
        protected string Filter(Dictionary<string, string> search)
        {
            return string.Concat(SearchColumns
                .Where(key => search.ContainsKey(key) && !string.IsNullOrEmpty(search[key]))
                .Select(key => " AND c." + key + " = " + Parameter("@s_" + key, search[key])));
        }

        /// <summary>
        /// The sum of case c's payments dated from "from" up to, not including, "to" (both SQL
        /// expressions), of one kind (1 暫付, 2 實支) or of both when kind is 3.
        /// </summary>
        protected static string Paid(string from, string to, string kind = "3")
        {
            return "(SELECT IFNULL(SUM(p.tsbPayAmount), 0) FROM tsbPayment p WHERE p.tsbCaseNo = c.tsbCaseNo AND p.tsbPayDate >= "
                + from + " AND p.tsbPayDate < " + to + " AND (" + kind + " = 3 OR p.tsbPayKind = " + kind + "))";
        }

        /// <summary>
        /// The cases of the year dated from startDate to endDate (AD "yyyy/MM/dd", set as
        /// @endDate), of passFlag when given, matching the search (01, 02).
        /// </summary>
        protected string DatedCases(Dictionary<string, string> search, int year, string startDate, string endDate, string passFlag)
        {
            return " AND c.tsbYear = " + Parameter("@year", year)
                + " AND c.tsbDate BETWEEN " + Parameter("@startDate", ADDate(startDate)) + " AND " + Parameter("@endDate", ADDate(endDate))
                + (string.IsNullOrEmpty(passFlag) ? "" : " AND c.tsbPassFlag = " + Parameter("@passFlag", passFlag))
                + Filter(search);
        }

        /// <summary>
        /// What was paid on case c up to @endDate (DatedCases), of kind as in Paid.
        /// </summary>
        protected static string PaidToEndDate(string kind)
        {
            return Paid("'1900-01-01'", "DATE_ADD(@endDate, INTERVAL 1 DAY)", kind);
        }

        /// <summary>
        /// Sets @yearStart, @from and @to: 1 January of the ROC year, the first day of startMonth
        /// and the day after endMonth.
        /// </summary>
        protected void Months(int year, int startMonth, int endMonth)
        {
            Parameter("@yearStart", new DateTime(year + 1911, 1, 1));
            Parameter("@from", new DateTime(year + 1911, startMonth, 1));
            Parameter("@to", new DateTime(year + 1911, endMonth, 1).AddMonths(1));
        }

        /// <summary>
        /// The AD date "yyyy/MM/dd"; null for text that is no date ("" from the page), so that a
        /// range with such an end matches no case.
        /// </summary>
        protected static DateTime? ADDate(string date)
        {
            DateTime result;
            return DateTime.TryParseExact(date, "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out result) ? result : (DateTime?)null;
        }

        protected DataTable Query(string sql)
        {
            DataTable dt = DBHelper.Query(sql, Parameters.ToArray());
            Parameters.Clear();
            return dt;
        }

        /// <summary>
        /// "@name0, @name1, ..." for the values.
        /// </summary>
        private string InList(string name, List<string> values)
        {
            return values.Count == 0 ? "NULL" : string.Join(", ", values.Select((v, i) => Parameter(name + i, v)));
        }

        /// <summary>
        /// tsbMemoName and tsbAliasNo of the year's memos whose alias number is in the list.
        /// </summary>
        public DataTable SelectMemoData(List<string> aliasNos, short year)
        {
            return Query("SELECT tsbMemoName, tsbAliasNo FROM tsbMemo WHERE tsbYear = " + Parameter("@year", year)
                + " AND tsbAliasNo IN (" + InList("@alias", aliasNos) + ") ORDER BY tsbAliasNo");
        }

        /// <summary>
        /// The attachments of the keys: fidFileName, fidMemo and FileUrl, the link prefix + key +
        /// suffix + the file's number.
        /// </summary>
        public DataTable SelectShowFileData(List<string> fimPKs, string prefix, string suffix)
        {
            return Query("SELECT fidFileName, fidMemo, CONCAT(" + Parameter("@prefix", prefix) + ", fimPK, "
                + Parameter("@suffix", suffix) + ", fidNo) AS FileUrl FROM fimFile WHERE fimPK IN ("
                + InList("@key", fimPKs) + ") ORDER BY fimPK, fidNo");
        }
    }
}
