using System.Collections.Generic;
using System.Data;

namespace DB.tsbReports.DAT
{
    /// <summary>
    /// The subsidies of a quarter by work-plan item.
    /// </summary>
    public class tsbReport06 : tsbReportBase
    {
        /// <summary>
        /// The year's subsidised cases matching the search and paid in startMonth to endMonth,
        /// ordered by 工作計畫項目名稱 (the plan's name): 本季 is paid in those months,
        /// 截至本季累計撥款金額 from January to endMonth.
        /// </summary>
        public DataTable SelectData(Dictionary<string, string> search, int year, int startMonth, int endMonth)
        {
            Months(year, startMonth, endMonth);
            return Query(@"SELECT pl.plnPlanName AS 工作計畫項目名稱, c.tsbTrustSubsidyName AS 補助事項或用途, c.tsbPayeeName AS 補助對象,
 c.tsbApproveAmount AS 本機關補助金額, c.tsbApproveAmount + c.tsbOtherAmount + c.tsbSelfAmount AS 合計,
 " + Paid("@from", "@to") + @" AS 本季, " + Paid("@yearStart", "@to") + @" AS 截至本季累計撥款金額,
 c.tsbOtherAmount AS 他機關補助金額, c.tsbSelfAmount AS 團體自付金額
FROM tsbCase c
LEFT JOIN codPlanCode pl ON pl.codCodeVer = c.tsbYear AND pl.plnPlanCode = c.tsbPlanCode
WHERE c.tsbKind = '補助' AND c.tsbYear = " + Parameter("@year", year) + Filter(search) + @"
HAVING 本季 > 0
ORDER BY pl.plnPlanName, c.tsbCaseNo");
        }
    }
}
