using System.Collections.Generic;
using System.Data;

namespace DB.tsbReports.DAT
{
    /// <summary>
    /// 補、捐(獎)助其他政府機關或團體私人經費報告表: the subsidised cases by category.
    /// </summary>
    public class tsbReport02 : tsbReportBase
    {
        /// <summary>
        /// The subsidised cases of the year dated from startDate to endDate (AD "yyyy/MM/dd"), of
        /// passFlag when given, each filed under an 8-character SubCatCode and named after that
        /// category; before them the row of each category of 2, 4 and 6 characters above them.
        /// Ordered by SubCatCode. 已撥數 is what was paid up to endDate: 暫付 (prePayCash 1),
        /// 實支 (2) or both (3).
        /// </summary>
        public DataTable SelectData(Dictionary<string, string> search, int year, string startDate, string endDate, string passFlag, string prePayCash)
        {
            string paid = PaidToEndDate(Parameter("@kind", int.Parse(prePayCash)));
            string sql = @"WITH cases AS (
SELECT c.tsbSubCatCode AS SubCatCode, s.SubCatName, c.tsbPayeeName AS 受補捐獎助單位名稱,
 c.tsbTrustSubsidyName AS 補捐獎助計畫名稱, o.oulOutlayName AS 列支科目名稱,
 " + paid + " AS 已撥數, c.tsbApproveAmount - " + paid + @" AS 未撥數, c.tsbApproveAmount AS 合計,
 IF(c.tsbExecuteFlag = 'Y', 'V', '') AS 計畫執行情形Y, IF(c.tsbExecuteFlag = 'N', 'V', '') AS 計畫執行情形N,
 IF(c.tsbInBudgetFlag = 'Y', 'V', '') AS 是否納入受補助單位預算Y, IF(c.tsbInBudgetFlag = 'N', 'V', '') AS 是否納入受補助單位預算N,
 c.tsbUndoneReason AS 計畫未完成原因, c.tsbBalanceAmount AS 計畫完成結餘款_金額,
 CONCAT(YEAR(c.tsbReturnDate) - 1911, DATE_FORMAT(c.tsbReturnDate, '/%m/%d')) AS 收回繳庫日期,
 c.fimPK AS 是否派員就地抽查檔案上傳附件代碼
FROM tsbCase c
LEFT JOIN tsbSubCat s ON s.SubCatCode = c.tsbSubCatCode
LEFT JOIN codOutlayCode o ON o.codCodeVer = c.tsbOutlayYear AND o.oulOutlayCode = c.tsbOutlayCode
WHERE c.tsbKind = '補助'" + DatedCases(search, year, startDate, endDate, passFlag) + @")
SELECT * FROM cases
UNION ALL
SELECT s.SubCatCode, s.SubCatName, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL
FROM tsbSubCat s
WHERE LENGTH(s.SubCatCode) < 8 AND EXISTS (SELECT 1 FROM cases WHERE cases.SubCatCode LIKE CONCAT(s.SubCatCode, '%'))
ORDER BY SubCatCode, 受補捐獎助單位名稱";
            return Query(sql);
        }
    }
}
