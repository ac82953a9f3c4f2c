using System.Data;

namespace DB.tsbReports.DAT
{
    /// <summary>
    /// The subsidies granted in a quarter, by recipient category (the payee role).
    /// </summary>
    public class tsbReport05 : tsbReportBase
    {
        /// <summary>
        /// The year's subsidised cases paid in startMonth to endMonth, ordered by recipient
        /// category: 撥款金額 is paid in those months, 累計撥款金額 from January to endMonth.
        /// </summary>
        public DataTable SelectData(int year, int startMonth, int endMonth)
        {
            Months(year, startMonth, endMonth);
            return Query(@"SELECT r.tsbPayeeRoleName AS 受補助單位類別, c.tsbPayeeRoleType AS 受補助單位類別代碼, c.tsbPayeeName AS 受補助單位,
 CONCAT(YEAR(c.tsbDate) - 1911, DATE_FORMAT(c.tsbDate, '/%m/%d')) AS 補助日期,
 " + Paid("@from", "@to") + @" AS 撥款金額,
 CONCAT(YEAR(c.tsbApproveDate) - 1911, DATE_FORMAT(c.tsbApproveDate, '/%m/%d')) AS 核准日期,
 " + Paid("@yearStart", "@to") + @" AS 累計撥款金額,
 c.tsbTrustSubsidyName AS 補助事項或支出用途, c.tsbCityName AS 縣市別, d.dptName AS 承辦單位
FROM tsbCase c
LEFT JOIN tsbPayeeRole r ON r.tsbPayeeRoleNo = c.tsbPayeeRoleType
LEFT JOIN codDepartName d ON d.dptCode = c.tsbMarkUnitNo
WHERE c.tsbKind = '補助' AND c.tsbYear = " + Parameter("@year", year) + @"
HAVING 撥款金額 > 0
ORDER BY c.tsbPayeeRoleType, c.tsbCaseNo");
        }
    }
}
