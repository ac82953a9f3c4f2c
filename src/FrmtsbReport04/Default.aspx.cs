/*
 * Builds the budget-execution workbook for a chosen month. On export it queries tsbReport04 for
 * base.DefYear and reshapes the rows into one line per 計畫項目, with three columns for each city.
 * Export_Report_Data records the row index of each project line in a dictionary while it reads the
 * input, and Updata_AllData writes each line's totals after the loop ends. A 合計 row is then
 * inserted at the top and Update_City_Data fills it with per-city totals.
 * Export_Excel_Custom_FileName writes the result into a server-side .xls template, removes the
 * helper sheets and saves it under a timestamped name.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using MyLibrary;
namespace UI.tsbReports.Web.FrmtsbReport04
{
    public partial class Default : Core.BaseForm.basePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The month list is bound only on the first request; on postbacks the dropdown keeps
            // its posted selection, which btnExport_Click reads.
            if (IsPostBack == false)
            {
                //繫結必需要做繫結檢查的控制資料。
                ShareFunc.BindDataFunc.BindMonthDDL(ddlMonthType);
            }
        }

        protected void btnExport_Click(object sender, EventArgs e)
        {
            int monthType = DBConver.ToInt(ddlMonthType.SelectedItem.Value);
            //取代原來匯出excel方式採ExcelHelper(使用了 Microsoft.Office.Interop.Excel.dll) 上下標與合完儲存格後公式 post到server上有問題
            DB.tsbReports.DAT.tsbReport04 tsbReportObj= new DB.tsbReports.DAT.tsbReport04();
            // Passes 1 and the selected month together with base.DefYear; an empty result skips
            // the whole export and shows an alert instead.
            DataTable dt = tsbReportObj.SelectData(base.DefYear,1,monthType);
            if (dt.Rows.Count > 0)
            {
                string rptName = "tsbReport04";
                DataTable expReport = Export_Report_Data(dt);
                DataColumn dc = new DataColumn();
                dc.ColumnName = "時間";
                // The timestamp column is added after Export_Report_Data, so it follows the 82
                // report columns. Only row 0, the 合計 row, gets a value, and that row always exists
                // because Export_Report_Data inserts it.
                expReport.Columns.Add(dc);
                expReport.Rows[0]["時間"] = "日期:" + DateTime.Now.ToString("yyyy/MM/dd tt hh:mm:ss");
                DataTable Remark = GetRemark();
                //第一行是Sheet1 的Excel參數位置 第二位置是Sheet2的Excel參數位置
                System.Collections.SortedList dts = new System.Collections.SortedList();
                dts.Add("DT1", expReport);
                dts.Add("DT2", Remark);
                // Echoes the page's hidden download token back as a cookie on the same response
                // that carries the file.
                Response.AppendCookie(new HttpCookie("hdfDownloadToken", hdfDownloadToken.Value));
                // The month is zero-padded to two digits so that the file name keeps a fixed
                // width: 5 becomes "05" and 12 stays "12".
                Export_Excel_Custom_FileName(expReport, Remark, rptName, "57005", base.DefYear.ToString(), monthType.ToString().PadLeft(2, '0'));
            }
            else
            {
                MyLibrary.JavaScriptExt.Alert("無資料可匯出。");
            }
        }
        /// <summary>
        /// Opens rptName.xls from the ExcelRptPath folder and writes Data1 to sheet 1 and Data2 to
        /// sheet 2. It then copies sheet 2 onto sheet 1 and deletes sheet 2. These calls depend on
        /// their order: sheet 2 must hold Data2 when it is copied, and it must still exist when the
        /// copy runs.
        /// </summary>
        private void Export_Excel_Custom_FileName(DataTable Data1, DataTable Data2, string strRptFlag, string GovernmentNO, string year, string month)
        {
            ExcelHelper.ExcelRpt xls = new ExcelHelper.ExcelRpt();//實體化後重新命名下載檔名
            string ExcelRptPath = System.Web.Configuration.WebConfigurationManager.AppSettings["ExcelRptPath"];
            string OutputRptPath = System.Web.Configuration.WebConfigurationManager.AppSettings["OutputRptPath"];
            xls.OpenExcel(Server.MapPath(ExcelRptPath) + "\\" + strRptFlag + ".xls");
            xls.OutputFilePath = Server.MapPath(OutputRptPath);
            // The base name is "da" + GovernmentNO + year + month, for example "da57005", then the
            // year text, then "05" for month 5.
            xls.OutputFileName = "da" + GovernmentNO + year + month;
            xls.DataTableToExcel(Data1);
            // Set before the second DataTableToExcel call, which targets sheet 2 by index.
            xls.intMultipleSheets = 2;
            xls.DataTableToExcel(Data2, 2);
            xls.CopyWorkSheetData(2, 1, false, false);
            xls.DeleteWorkSheet(2);
            xls.IsDownloadFile = true;
            // The ReportFooter sheet and both 參數設定 sheets are removed from the saved workbook; an
            // exception from deleting them reaches the caller.
            xls.DeleteWorkSheet("ReportFooter");
            try
            {
                xls.DeleteWorkSheet("參數設定-1");
                xls.DeleteWorkSheet("參數設定-2");
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // The seven fraction digits carry the time down to the 100-nanosecond tick, so exports
            // of the same report and month made at different ticks get different names. The final
            // name is OutputFilePath + OutputFileName + "-04" + timestamp + ".xls".
            string dateTime = DateTime.Now.ToString("yyyyMMddHHmmssfffffff");
            string path = xls.OutputFilePath + xls.OutputFileName + "-04"+dateTime+".xls";
            // OutputFilePath is replaced with the full file path before SaveAsFile, so from here
            // on it names the file rather than the folder.
            xls.OutputFilePath = path;
            xls.SaveAsFile(path, "XLS");
            Data1 = null;
            Data2 = null;
            xls = null;
        }

        /// <summary>
        /// Builds the sheet-2 table: one 備註 column with a single empty row, so the remark area is
        /// written blank.
        /// </summary>
        private DataTable GetRemark()
        {
            DataTable dt = new DataTable();
            DataColumn dc = new DataColumn();
            dc.ColumnName = "備註";

            dt.Columns.Add(dc);

            DataRow dr = dt.NewRow();
            dr["備註"] = "";
            dt.Rows.Add(dr);
            return dt;

        }
        #region 匯出Excel
        /// <summary>
        /// Collapses the query rows into one line per 計畫項目. A new line starts whenever the value
        /// differs from the previous row's, so rows of one project must be adjacent, or a project
        /// that reappears gets a second line. The table has 16 base columns plus three columns for
        /// each of the 22 cities, 82 in all.
        /// </summary>
        private DataTable Export_Report_Data(DataTable Data)
        {
            DataTable ReportedRows = new DataTable();
            // 建構報表輸出資料DataTable。
            List<string> cols = new List<string>() { "機關名稱", "計畫名稱編碼", "計畫項目", "子計畫名稱", "經資門總計", "經常門小計", "經常門", "經常門調整", "資本門小計", "資本門", "資本門調整", "預算數", "累計執行數", "受補助機關累計執行數", "15縣市未分配數", "5直轄市未分配數" };
            for (int i = 0; i <= cols.Count - 1; i++)
            {
                DataColumn dc = new DataColumn();
                dc.ColumnName = cols[i];

                ReportedRows.Columns.Add(dc);
            }
            //先產生各縣市名稱列
            foreach (var city in Get_CityName())
            {
                // cols indexes 11 to 13 are 預算數, 累計執行數 and 受補助機關累計執行數, so 宜蘭縣 gets 宜蘭縣預算數,
                // 宜蘭縣累計執行數 and 宜蘭縣受補助機關累計執行數.
                for (int i = 11; i <= 13; i++)
                {
                    DataColumn dc = new DataColumn();
                    dc.ColumnName = city + cols[i];
                    ReportedRows.Columns.Add(dc);
                }
            }

            //宣告此報表中，需要計算加總欄位
            List<string> sumCols = new List<string>();
            // This order fixes the list positions used later: 0 is 經常門, 1 is 資本門, 2 is 預算數 and 3
            // is 累計執行數. sumValue is built in the same order.
            sumCols.Add("經常門");
            sumCols.Add("資本門");
            sumCols.Add("預算數");
            sumCols.Add("累計執行數");

            ReportFun MyFun = new ReportFun();
            string tmpValue = "";
            string cityValue = "";
            //設定每個計畫項目的金額
            List<Double> tmp_Money_Sum = MyFun.Init_Data(sumCols);
            List<Double> All_Money_Sum = MyFun.Init_Data(sumCols);
            //設定索引值及大小索引值
            int currentKey = -1;
            int lastKey = 0;
            //記錄index與金額
            Dictionary<int, List<double>> updateRow = new Dictionary<int, List<double>>();
            //各縣市的計算
            Dictionary<string, List<double>> city_Money = new Dictionary<string, List<double>>();

            // A placeholder that is never added to the table: the first input row always starts a
            // new line, because tmpValue begins empty, and that line replaces it.
            DataRow dr_Project = ReportedRows.NewRow();
            for (int i = 0; i <= Data.Rows.Count - 1; i++)
            {
                //依照項目判斷
                if ((tmpValue == "") || (tmpValue != Data.Rows[i]["計畫項目"].ToString()))
                {
                    // An empty 計畫項目 leaves tmpValue empty, so each such row opens its own line.
                    tmpValue = Data.Rows[i]["計畫項目"].ToString();
                    //tmpValue 第一次判斷
                    dr_Project = ReportedRows.NewRow();
                    dr_Project["機關名稱"] = "範例機關";
                    dr_Project["計畫名稱編碼"] = Data.Rows[i]["plnAliasNo"].ToString();
                    dr_Project["計畫項目"] = Data.Rows[i]["計畫項目"].ToString();
                    dr_Project["子計畫名稱"] = "";
                    ReportedRows.Rows.Add(dr_Project);
                    //Key值增加1
                    currentKey += 1;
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

                cityValue = Data.Rows[i]["縣市別"].ToString();
                // 縣市別 must match one of the Get_CityName names; otherwise the column does not
                // exist and the DataRow indexer throws. A second row for the same city within one
                // project overwrites the earlier values.
                dr_Project[cityValue + "預算數"] = Data.Rows[i]["經資門預算合計"].ToString();
                dr_Project[cityValue + "累計執行數"] = Data.Rows[i]["截至本月累計執行數"].ToString();
                //將計算所需的值建成List
                List<String> sumValue = new List<string>();
                sumValue.Add(Data.Rows[i]["經常門預算"].ToString());
                sumValue.Add(Data.Rows[i]["資本門預算"].ToString());
                sumValue.Add(Data.Rows[i]["經資門預算合計"].ToString());
                sumValue.Add(Data.Rows[i]["截至本月累計執行數"].ToString());
                //計算
                if (!city_Money.ContainsKey(cityValue))
                {
                    // city_Money keeps one running list per city across all projects; it later
                    // fills the city cells of the 合計 row.
                    List<Double> city_T = MyFun.Init_Data(sumCols);
                    city_Money.Add(cityValue, MyFun.Sum_Data(city_T, sumValue));
                }
                else
                {
                    List<Double> tmp_city_Money = city_Money[cityValue];
                    city_Money[cityValue] = MyFun.Sum_Data(tmp_city_Money, sumValue);
                }
                tmp_Money_Sum = MyFun.Sum_Data(tmp_Money_Sum, sumValue);
                // tmp_Money_Sum holds the current project's totals and All_Money_Sum the whole
                // report's; both receive the same values from every row.
                All_Money_Sum = MyFun.Sum_Data(All_Money_Sum, sumValue);
            }
            //記得把最後的狀態存起來
            if (updateRow.Keys.Count > 0)
            {
                // The last project is never followed by another group, so its totals are stored
                // here; the check skips an empty input, where no line exists.
                updateRow[lastKey] = tmp_Money_Sum;
            }
            //核心：更新金額行
            ReportedRows = Updata_AllData(ReportedRows, updateRow);

            //新增最後一行
            DataRow dr_finalRow = ReportedRows.NewRow();
            // The 合計 row repeats paired columns: index 0 goes to 經常門 and 經常門小計, index 1 to 資本門 and
            // 資本門小計, and index 2 to 經資門總計 and 預算數. It is inserted only after Updata_AllData,
            // because updateRow's indexes were counted without it.
            dr_finalRow["機關名稱"] = "合計";
            dr_finalRow["經常門"] = All_Money_Sum[0];
            dr_finalRow["經常門小計"] = All_Money_Sum[0];
            dr_finalRow["資本門"] = All_Money_Sum[1];
            dr_finalRow["資本門小計"] = All_Money_Sum[1];
            dr_finalRow["經資門總計"] = All_Money_Sum[2];
            dr_finalRow["預算數"] = All_Money_Sum[2];
            dr_finalRow["累計執行數"] = All_Money_Sum[3];
            //合計放首行
            ReportedRows.Rows.InsertAt(dr_finalRow, 0);
            //新增縣市各項計算值
            ReportedRows = Update_City_Data(ReportedRows, 0, city_Money);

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
            // new_dt refers to the same table, so the rows are changed in place. Each key must be
            // a valid row index, which holds for indexes built before the 合計 row is inserted.
            DataTable new_dt = dt;
            foreach (KeyValuePair<int, List<double>> key in Data)
            {
                new_dt.Rows[key.Key]["經常門"] = key.Value[0];
                new_dt.Rows[key.Key]["經常門小計"] = key.Value[0];
                new_dt.Rows[key.Key]["資本門"] = key.Value[1];
                new_dt.Rows[key.Key]["資本門小計"] = key.Value[1];
                new_dt.Rows[key.Key]["經資門總計"] = key.Value[2];
                new_dt.Rows[key.Key]["預算數"] = key.Value[2];
                new_dt.Rows[key.Key]["累計執行數"] = key.Value[3];
            }
            return new_dt;
        }
        /// <summary>
        /// 新增縣市各項計算值
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="index"></param>
        /// <param name="city_money"></param>
        /// <returns></returns>
        private DataTable Update_City_Data(DataTable dt, int index, Dictionary<string, List<Double>> city_money)
        {
            DataTable new_dt = dt;
            foreach (KeyValuePair<string, List<double>> key in city_money)
            {
                // Only 預算數 (index 2) and 累計執行數 (index 3) are written for each city, so the
                // 受補助機關累計執行數 city columns stay empty. The caller passes index 0, the 合計 row.
                dt.Rows[index][key.Key + "預算數"] = key.Value[2];
                dt.Rows[index][key.Key + "累計執行數"] = key.Value[3];
            }
            return new_dt;
        }

        private List<string> Get_CityName()
        {
            // There are 22 names, and their order sets the order of the city column triples.
            List<string> CityName = new List<string>() { "宜蘭縣", "新竹縣", "苗栗縣", "彰化縣", "南投縣", "雲林縣", "嘉義縣", "屏東縣", "臺東縣", "花蓮縣", "澎湖縣", "基隆市", "新竹市", "嘉義市", "新北市", "臺北市", "桃園市", "臺中市", "臺南市", "高雄市", "金門縣", "連江縣" };
            return CityName;
        }
        #endregion
    }
}
