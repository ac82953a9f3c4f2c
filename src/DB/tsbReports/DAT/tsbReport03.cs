using System.Data;

namespace DB.tsbReports.DAT
{
    /// <summary>
    /// 補助計畫預算分配與執行一覽表: each subsidy plan's budget allocated to each city in the
    /// months, beside what was paid on the plan's subsidised cases of that city in the months.
    /// </summary>
    public class tsbReport03 : tsbReportBase
    {
        /// <summary>
        /// A row per plan and city that has a budget or a payment in startMonth to endMonth of the
        /// year, ordered by plan, then city: 計畫項目, plnAliasNo, 縣市別, 經常門預算, 資本門預算,
        /// 經資門預算合計, 截至本月累計執行數.
        /// </summary>
        public DataTable SelectData(int year, int startMonth, int endMonth)
        {
            Months(year, startMonth, endMonth);
            string y = Parameter("@year", year);
            return Query(@"SELECT pl.plnPlanName AS 計畫項目, pl.plnAliasNo, x.tsbCityName AS 縣市別,
 SUM(x.ordinary) AS 經常門預算, SUM(x.capital) AS 資本門預算, SUM(x.ordinary + x.capital) AS 經資門預算合計,
 SUM(x.executed) AS 截至本月累計執行數
FROM (
 SELECT b.tsbPlanCode, b.tsbCityName, b.tsbOrdinaryBudget AS ordinary, b.tsbCapitalBudget AS capital, 0 AS executed
 FROM tsbBudget b
 WHERE b.tsbYear = " + y + @" AND b.tsbMonth BETWEEN " + Parameter("@startMonth", startMonth) + " AND " + Parameter("@endMonth", endMonth) + @"
 UNION ALL
 SELECT c.tsbPlanCode, c.tsbCityName, 0, 0, p.tsbPayAmount
 FROM tsbPayment p JOIN tsbCase c ON c.tsbCaseNo = p.tsbCaseNo
 WHERE c.tsbKind = '補助' AND c.tsbYear = " + y + @" AND p.tsbPayDate >= @from AND p.tsbPayDate < @to
) x
JOIN codPlanCode pl ON pl.codCodeVer = " + y + @" AND pl.plnPlanCode = x.tsbPlanCode
GROUP BY pl.plnPlanCode, pl.plnPlanName, pl.plnAliasNo, x.tsbCityName
ORDER BY pl.plnPlanCode, x.tsbCityName");
        }
    }
}
