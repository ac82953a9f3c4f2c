/*
 * Exports the subsidy disbursement list for a selected season of base.DefYear. The season becomes
 * a three-month range, tsbReport05 is queried for it, and Export_Report_Data regroups the rows
 * under numbered category headings. Each heading carries its category's subtotals, and a 合計 row
 * goes on top. Heading row indexes are recorded while rows are added, and Updata_AllData fills
 * them once the loop ends. The finished table is sent straight to the browser through
 * ShowExcelObj.ShowExcel, with no template.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using ToolsFun;
namespace UI.tsbReports.Web.FrmtsbReport05
{
    public partial class Default : Core.BaseForm.basePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The four season items are added only on the first request; postbacks keep the posted
            // selection.
            if (IsPostBack == false)
            {
                //繫結必需要做繫結檢查的控制資料。
                ddlSeasonType.Items.Clear();
                ddlSeasonType.Items.Add(new ListItem("第1季", "1"));
                ddlSeasonType.Items.Add(new ListItem("第2季", "2"));
                ddlSeasonType.Items.Add(new ListItem("第3季", "3"));
                ddlSeasonType.Items.Add(new ListItem("第4季", "4"));
            }
        }

        protected void btnExport_Click(object sender, EventArgs e)
        {
            int seasonType = DBConver.ToInt(ddlSeasonType.SelectedItem.Value);
            int kindMonth = 0;
            int kindMonthAdd = 0;
            int plusMonth = 1;
            int plusMonthAdd = 3;
            //若有修改此處 查詢也要一起修改
            switch (seasonType)
            {
                case 1:
                    kindMonth = plusMonth;
                    break;
                default:
                    // Season s maps to months 1+(s-1)*3 through that value plus 2: 1 gives 1–3, 2
                    // gives 4–6, 3 gives 7–9 and 4 gives 10–12. Case 1 gives the same result as
                    // the formula.
                    kindMonth = plusMonth + (seasonType - 1) * plusMonthAdd;
                    break;
            }
             kindMonthAdd = kindMonth + 2;
            //'取代原來匯出excel方式採ExcelHelper(使用了 Microsoft.Office.Interop.Excel.dll) 上下標與合完儲存格後公式 post到server上有問題
            DB.tsbReports.DAT.tsbReport05 tsbReportObj =new DB.tsbReports.DAT.tsbReport05();
            // kindMonth and kindMonthAdd are passed as the first and last month of the season; an
            // empty result shows an alert instead of exporting.
            DataTable dt = tsbReportObj.SelectData(base.DefYear, kindMonth, kindMonthAdd);
            if (dt.Rows.Count > 0)
            {
                string rptName = "tsbReport05";
                DataTable expReport = Export_Report_Data(dt);
                DataColumn dc = new DataColumn();
                dc.ColumnName = "季別";
                expReport.Columns.Add(dc);
                // Row 0 is the 合計 row, so the season caption appears only there; for season 2 it
                // ends with "年度截至第2季止".
                expReport.Rows[0]["季別"] = base.DefYear.ToString()+"年度截至第"+seasonType.ToString()+"季止";

                //下載檔案 不可上下標與公式
                Response.AppendCookie(new HttpCookie("hdfDownloadToken", hdfDownloadToken.Value));
                // The table goes out under the fixed name tsbReport05.xls; on this page no file is
                // saved on the server.
                ExcelHelper.ShowExcelObj.ShowExcel(expReport, rptName + ".xls");
            }
            else
            {
                MyLibrary.JavaScriptExt.Alert("無資料可匯出。");
            }
        }
        /// <summary>
        /// 取得Excel下載資料
        /// </summary>
        /// <param name="tsbYear"></param>
        /// <param name="startMonth"></param>
        /// <param name="endMonth"></param>
        /// <returns></returns>
        private DataTable GetReport_Data(int tsbYear, int startMonth, int endMonth)
        {
            // Wraps the same SelectData call and returns its table unchanged.
            DataTable dt;
            DB.tsbReports.DAT.tsbReport05 tsbReportObj = new DB.tsbReports.DAT.tsbReport05();

            dt = tsbReportObj.SelectData(tsbYear, startMonth, endMonth);
            return dt;
        }

        #region 匯出Excel
        /// <summary>
        /// Groups the rows by 受補助單位類別. Each change of category adds a heading row, and every input
        /// row then adds a detail row under it. Each category's rows must be adjacent; a category
        /// that reappears after another one gets a second heading.
        /// </summary>
        private DataTable Export_Report_Data(DataTable Data)
        {
            DataTable ReportedRows = new DataTable();
            // 建構報表輸出資料DataTable。
            List<string> cols = new List<string>() { "編號", "受補助單位", "補助日期", "撥款金額", "核准日期", "累計撥款金額", "用途", "縣市別", "承辦單位" };
            for (int i = 0; i <= cols.Count - 1; i++)
            {
                DataColumn dc = new DataColumn();
                dc.ColumnName = cols[i];

                ReportedRows.Columns.Add(dc);
            }

            //宣告此報表中，需要計算加總欄位
            List<string> sumCols = new List<string>();
            // Index order: 0 is 撥款金額 and 1 is 累計撥款金額, matching sumValue and Updata_AllData.
            sumCols.Add("撥款金額");
            sumCols.Add("累計撥款金額");

            ReportFun MyFun = new ReportFun();
            string tmpValue = "";
            //設定每個計畫項目的金額
            List<Double> tmp_Money_Sum = MyFun.Init_Data(sumCols);
            List<Double> All_Money_Sum = MyFun.Init_Data(sumCols);
            //設定索引值及大小索引值
            int currentKey = -1;
            int lastKey = 0;
            //記錄index與金額
            Dictionary<int, List<double>> updateRow = new Dictionary<int, List<double>>();

            for (int i = 0; i <= Data.Rows.Count - 1; i++)
            {
                //依照項目判斷
                if ((tmpValue == "") || (tmpValue != Data.Rows[i]["受補助單位類別"].ToString()))
                {
                    //tmpValue 第一次判斷
                    DataRow dr_Project = ReportedRows.NewRow();
                    tmpValue = Data.Rows[i]["受補助單位類別"].ToString();
                    //新增項目行
                    dr_Project["受補助單位"] = GetChineseNumber(Data.Rows[i]["受補助單位類別代碼"].ToString()) +"、"+ Data.Rows[i]["受補助單位類別"].ToString();
                    ReportedRows.Rows.Add(dr_Project);
                    //Key值增加1
                    currentKey += 1;
                    // Trace for categories X, X, Y. The X heading is row 0, its details are rows 1
                    // and 2, the Y heading is row 3 and its detail is row 4. When Y starts, key 3
                    // is added and key 0 gets X's sums through Update_Data; after the loop, key 3
                    // gets Y's sums.
                    updateRow.Add(currentKey, tmp_Money_Sum);
                    //更新lastkey與本次金額
                    if (updateRow.ContainsKey(lastKey))
                    {
                        updateRow[lastKey] = MyFun.Update_Data(tmp_Money_Sum);
                    }
                    lastKey = currentKey;
                    //歸零本次計算
                    tmp_Money_Sum = MyFun.Reset_Data(tmp_Money_Sum);
                }
                
                DataRow dr_Money = ReportedRows.NewRow();
                // 編號 is the input position plus one and keeps counting across categories, so in
                // the trace above the Y detail is numbered 3.
                dr_Money["編號"] =(i+1).ToString();
                dr_Money["受補助單位"] = Data.Rows[i]["受補助單位"].ToString();
                dr_Money["補助日期"] = Data.Rows[i]["補助日期"].ToString();
                dr_Money["撥款金額"] = Data.Rows[i]["撥款金額"].ToString();
                dr_Money["核准日期"] = Data.Rows[i]["核准日期"].ToString();
                dr_Money["累計撥款金額"] = Data.Rows[i]["累計撥款金額"].ToString();
                dr_Money["用途"] = Data.Rows[i]["補助事項或支出用途"].ToString();
                dr_Money["縣市別"] = Data.Rows[i]["縣市別"].ToString();
                dr_Money["承辦單位"] = Data.Rows[i]["承辦單位"].ToString();
                //新增項目金額行
                currentKey += 1;
                // currentKey was advanced for this detail row as well, keeping it equal to this
                // row's index.
                ReportedRows.Rows.Add(dr_Money);

                //將計算所需的值建成List
                List<String> sumValue = new List<string>();
                sumValue.Add(Data.Rows[i]["撥款金額"].ToString());
                sumValue.Add(Data.Rows[i]["累計撥款金額"].ToString());
                //計算
                tmp_Money_Sum = MyFun.Sum_Data(tmp_Money_Sum, sumValue);
                // All_Money_Sum accumulates every input row and ends up in the 合計 row.
                All_Money_Sum = MyFun.Sum_Data(All_Money_Sum, sumValue);
            }
            //記得把最後的狀態存起來
            if (updateRow.Keys.Count > 0)
            {
                // Stores the last category's sums, which no later heading would write.
                updateRow[lastKey] = tmp_Money_Sum;
            }
            //核心：更新金額行
            ReportedRows = Updata_AllData(ReportedRows, updateRow);

            //新增最後一行
            DataRow dr_finalRow = ReportedRows.NewRow();
            // Inserted at index 0 after Updata_AllData, because the stored indexes do not count
            // this row; every other row shifts down by one.
            dr_finalRow["受補助單位"] = "合計";
            dr_finalRow["撥款金額"] = All_Money_Sum[0];
            dr_finalRow["累計撥款金額"] = All_Money_Sum[1];
            //合計放首行
            ReportedRows.Rows.InsertAt(dr_finalRow, 0);

            return ReportedRows;
        }
        /// <summary>
        /// 回傳已經更新完畢的datatable
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        private DataTable Updata_AllData(DataTable dt, Dictionary<int, List<Double>> Data)
        {
            // Edits the passed table in place; value indexes 0 and 1 follow the sumCols order.
            DataTable new_dt = dt;
            foreach (KeyValuePair<int, List<double>> key in Data)
            {
                new_dt.Rows[key.Key]["撥款金額"] = key.Value[0];
                new_dt.Rows[key.Key]["累計撥款金額"] = key.Value[1];
            }
            return new_dt;
        }

        /// <summary>
        /// Maps a category code to its heading marker. "A1" and "B1" become "A" and "B". Other
        /// codes go through atoi and index number_cht, so "0" to "9" give 零 to 九, and any atoi
        /// result outside 0–9 throws IndexOutOfRangeException.
        /// </summary>
        private String GetChineseNumber(string number)
        {
            string tmp_str = "";
            string[] number_cht =new string[]{"零","一","二","三","四","五","六","七","八","九"};

            switch (number)
            {
                case "A1":
                    tmp_str = "A";
                    break;
                case "B1":
                    tmp_str = "B";
                    break;
                default:
                    tmp_str = number_cht[number.atoi()];
                    break;
            }
       
            return tmp_str;
        }
        #endregion
    }
}
