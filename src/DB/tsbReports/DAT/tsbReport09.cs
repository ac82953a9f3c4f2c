using System;
using System.Collections.Generic;
using System.Data;
using UI.tsbReports.Web;

namespace DB.tsbReports.DAT
{
    /// <summary>
    /// The year's cases of both kinds with what was paid to each payee.
    /// </summary>
    public class tsbReport09 : tsbReportBase
    {
        /// <summary>
        /// 類別 (委辦 or 補助), tsbTrustSubsidyName, tsbPayeeName and 累計核撥金額, all paid from
        /// 1 January of the year up to and including the ROC date search["DateE"], or today when
        /// it is empty.
        /// </summary>
        public DataTable SelectData(Dictionary<string, string> search, int year)
        {
            string dateE;
            search.TryGetValue("DateE", out dateE);
            Parameter("@from", new DateTime(year + 1911, 1, 1));
            Parameter("@to", (DBConver.ToDate(dateE) ?? DateTime.Now.Date).AddDays(1));
            return Query(@"SELECT c.tsbKind AS 類別, c.tsbTrustSubsidyName, c.tsbPayeeName,
 " + Paid("@from", "@to") + @" AS 累計核撥金額
FROM tsbCase c
WHERE c.tsbYear = " + Parameter("@year", year) + Filter(search) + @"
ORDER BY c.tsbKind, c.tsbCaseNo");
        }
    }
}
