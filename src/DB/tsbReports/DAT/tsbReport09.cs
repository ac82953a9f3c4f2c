using System.Collections.Generic;
using System.Data;

namespace DB.tsbReports.DAT
{
    /// <summary>
    /// The year's cases of both kinds with what was paid to each payee.
    /// </summary>
    public class tsbReport09 : tsbReportBase
    {
        /// <summary>
        /// 類別 (委辦 or 補助), tsbTrustSubsidyName, tsbPayeeName and 累計核撥金額, all paid in the
        /// year.
        /// </summary>
        public DataTable SelectData(Dictionary<string, string> search, int year)
        {
            Months(year, 1, 12);
            return Query(@"SELECT c.tsbKind AS 類別, c.tsbTrustSubsidyName, c.tsbPayeeName,
 " + Paid("@from", "@to") + @" AS 累計核撥金額
FROM tsbCase c
WHERE c.tsbYear = " + Parameter("@year", year) + Filter(search) + @"
ORDER BY c.tsbKind, c.tsbCaseNo");
        }
    }
}
