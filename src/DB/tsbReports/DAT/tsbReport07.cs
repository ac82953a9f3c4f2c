using System.Collections.Generic;
using System.Data;

namespace DB.tsbReports.DAT
{
    /// <summary>
    /// The approved and executed amounts of the subsidised cases (補助).
    /// </summary>
    public class tsbReport07 : tsbReportBase
    {
        protected virtual string Kind { get { return "補助"; } }

        protected virtual string PayeeColumn { get { return "受補助單位"; } }

        /// <summary>
        /// The year's cases of this kind matching the search: 科目分支 (the subject), the payee,
        /// 摘要, 核定數 and 執行數, paid in startMonth to endMonth.
        /// </summary>
        public DataTable SelectData(Dictionary<string, string> search, int year, int startMonth, int endMonth)
        {
            Months(year, startMonth, endMonth);
            return Query(@"SELECT o.oulOutlayName AS 科目分支, c.tsbPayeeName AS " + PayeeColumn + @",
 c.tsbTrustSubsidyName AS 摘要, c.tsbApproveAmount AS 核定數, " + Paid("@from", "@to") + @" AS 執行數
FROM tsbCase c
LEFT JOIN codOutlayCode o ON o.codCodeVer = c.tsbOutlayYear AND o.oulOutlayCode = c.tsbOutlayCode
WHERE c.tsbKind = " + Parameter("@kind", Kind) + " AND c.tsbYear = " + Parameter("@year", year) + Filter(search) + @"
ORDER BY c.tsbOutlayCode, c.tsbCaseNo");
        }
    }
}
