using System.Collections.Generic;
using System.Data;

namespace DB.tsbReports.DAT
{
    /// <summary>
    /// 委託辦理計畫(事項)經費報告表: the commissioned cases.
    /// </summary>
    public class tsbReport01 : tsbReportBase
    {
        /// <summary>
        /// The commissioned cases of the year dated from startDate to endDate (AD "yyyy/MM/dd"), of
        /// passFlag when given, newest 用途別年度 first, then by subject. 實現數 is what was paid up
        /// to endDate; the seven reason columns hold memo alias numbers.
        /// </summary>
        public DataTable SelectData(Dictionary<string, string> search, int year, string startDate, string endDate, string passFlag)
        {
            string paid = PaidToEndDate("3");
            string sql = @"SELECT c.tsbOutlayYear AS 用途別年度, o.oulOutlayName AS 科目, c.tsbPayeeName AS 接受委託單位或個人名稱,
 c.tsbApplyWordNum AS 動支編號, d.dptName AS 組室, c.tsbMarkUserNo AS 承辦人, c.tsbTrustSubsidyName AS 委託辦理事項,
 c.tsbApproveAmount AS 合約金額, c.tsbNoContract AS 無合約金額,
 DATE_FORMAT(c.tsbContractDate, '%Y/%m/%d') AS 訂約日期, DATE_FORMAT(c.tsbPlanEndDate, '%Y/%m/%d') AS 預定完成時間,
 DATE_FORMAT(c.tsbRealEndDate, '%Y/%m/%d') AS 實際完成時間,
 " + paid + @" AS 實現數, c.tsbPayableAmount AS 應付數, c.tsbReserveAmount AS 保留數,
 " + paid + @" + c.tsbPayableAmount + c.tsbReserveAmount AS 合計,
 IF(c.tsbProcureFlag = 'Y', 'V', '') AS 按政府採購法辦理Y, IF(c.tsbProcureFlag = 'N', 'V', '') AS 按政府採購法辦理N,
 IF(c.tsbTrustCategory = '1', 'V', '') AS 行政及政策類, IF(c.tsbTrustCategory = '2', 'V', '') AS 科學及技術類,
 IF(c.tsbTrustCategory = '3', 'V', '') AS 其他委託事項,
 IF(c.tsbReportFlag = 'Y', 'V', '') AS 報告Y, IF(c.tsbReportFlag = 'N', 'V', '') AS 報告N,
 IF(c.tsbReviewFlag = 'Y', 'V', '') AS 評審Y, IF(c.tsbReviewFlag = 'N', 'V', '') AS 評審N,
 IF(c.tsbReportHandle = '1', 'V', '') AS 存參, IF(c.tsbReportHandle = '2', 'V', '') AS 納入計畫實施,
 IF(c.tsbReportHandle = '3', 'V', '') AS 其他,
 c.tsbApproveDocNo AS 委託機關核准文號,
 c.tsbContractReason AS 訂約日期超過當年度0630者之原因, c.tsbFinishReason AS 完成時間若超過當年度1231者之原因,
 c.tsbUndoneReason AS 未依約完成之原因, c.tsbProcureReason AS 按政府採購法辦理選否之原因,
 c.tsbReportReason AS 有無報告選無之原因, c.tsbReviewReason AS 有無評審選無之原因,
 c.tsbHandleReason AS 委託事項報告處理選存參或其他之原因, c.fimPK
FROM tsbCase c
LEFT JOIN codOutlayCode o ON o.codCodeVer = c.tsbOutlayYear AND o.oulOutlayCode = c.tsbOutlayCode
LEFT JOIN codDepartName d ON d.dptCode = c.tsbMarkUnitNo
WHERE c.tsbKind = '委辦'" + DatedCases(search, year, startDate, endDate, passFlag) + @"
ORDER BY c.tsbOutlayYear DESC, c.tsbOutlayCode, c.tsbCaseNo";
            return Query(sql);
        }
    }
}
