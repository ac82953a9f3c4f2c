/*
 * Serves a seasonal subsidy report page. Across the page lifecycle it keeps the search panel's
 * values in SearchValue: PreRender rebuilds the season dropdown, restores or reads the values, and
 * always sets tsbYear from Session["default_Year"]. On export the season becomes a three-month
 * range, and tsbReport06 is queried with the search values, year and range. The rows are grouped
 * by 工作計畫項目名稱, with subtotals on each heading row and a total on top, then written into the
 * tsbReport06.xls template and saved under a timestamped name. Session["default_Year"] must be
 * set, since ReLoad and btnExport_Click both call ToString on it.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using MyLibrary;
using ToolsFun;
namespace UI.tsbReports.Web.FrmtsbReport06
{
    public partial class Default : Core.BaseForm.basePage
    {
        /// <summary>
        /// Loaded once in Page_Load while still null; its PageSize feeds PageBar.
        /// </summary>
        public ViewModels.FrmtsbReport.DefaultPageSettingViewModel PageSetting
        {
            get;
            set;
        }

        protected void Page_PreRender(object sender, EventArgs e)
        {
            // The dropdown is rebuilt on every request before its value is restored or read.
            // PreRender runs after click handlers, so an export has already used the posted
            // selection.
            BindControlsData();
            //前端DropDownList SelectedValue繫結

            if (IsPostBack || Request.Url.Query.IndexOf("selectedIndex") > -1)
            {
                // On postbacks, and on requests whose query string contains selectedIndex, the
                // stored SearchValue is written back into the panel controls; otherwise
                // SearchValue is read from the freshly bound controls.
                BindSearchData();
            }
            else
            {
                this.SearchValue = GetSearchData();
            }
            // ReLoad runs last, so tsbYear in SearchValue reflects the session year whichever
            // branch ran.
            ReLoad(false);
        }

        /// <summary>
        /// 把查詢條件繫結回控制項。
        /// </summary>
        private void BindSearchData()
        {
            pnlSearch.SetControlsValue(this.SearchValue);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (this.PageSetting == null)
            {
                // Settings are looked up by the name of this object's base type.
                this.PageSetting = GetPageSettingsByModel<ViewModels.FrmtsbReport.DefaultPageSettingViewModel>
                    (this.GetType().BaseType.Name);
            }
            // pageIndex and selectedIndex come from the query string; ItemsCount starts at 0.
            this.PageBar = new Core.Model.PageBar()
            {
                PageSize = this.PageSetting.PageSize,
                PageIndex = QueryString.GetValue("pageIndex", true).GetInt(),
                ItemsCount = 0,
                SelectedIndex = QueryString.GetValue("selectedIndex", true).GetInt()
            };

            if (IsPostBack == false)
            {
                //繫結必需要做繫結檢查的控制資料。
                BindControlsData();
            }
        }

        public void ReLoad(bool isResetIndex = false)
        {
            if (this.SearchValue.ContainsKey("tsbYear"))
            {
                // tsbYear is either overwritten or added, so the key ends up present exactly once.
                this.SearchValue["tsbYear"] = Session["default_Year"].ToString();
            }
            else
            {
                this.SearchValue.Add("tsbYear", Session["default_Year"].ToString());
            }
        }

        public Dictionary<string, string> GetSearchData()
        {
            // 自動取得查詢條件設定值。
            var defValue = new Dictionary<string, string>();
            // Starts from an empty dictionary on every call, so only what the panel controls yield
            // is returned.
            pnlSearch.GetControlsValue(defValue);
            return defValue;
        }

        private void BindControlsData()
        {
            // 2.繫結下拉選單資料。
            ddlSeasonType.Items.Clear();
            // Values 1–4 are the season numbers that btnExport_Click turns into month ranges.
            ddlSeasonType.Items.Add(new ListItem("第1季", "1"));
            ddlSeasonType.Items.Add(new ListItem("第2季", "2"));
            ddlSeasonType.Items.Add(new ListItem("第3季", "3"));
            ddlSeasonType.Items.Add(new ListItem("第4季", "4"));
        }
        protected void btnExport_Click(object sender, EventArgs e)
        {
            // The year comes from the session, not from base.DefYear, and is converted with atoi.
            int year = Session["default_Year"].ToString().atoi();
            // ReLoad runs only later in PreRender, so the dictionary passed on to SelectData holds
            // just what GetSearchData collected; the year travels separately.
            this.SearchValue = GetSearchData();
            int seasonType = ddlSeasonType.SelectedItem.Value.atoi();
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
                    // Same mapping as the other season pages: season 3, for example, gives
                    // kindMonth 7 and kindMonthAdd 9.
                    kindMonth = plusMonth + (seasonType - 1) * plusMonthAdd;
                    break;
            }
            kindMonthAdd = kindMonth + 2;
            DataTable dt = GetReport_Data(year, kindMonth, kindMonthAdd);
            if (dt.Rows.Count > 0)
            {
                string rptName = "tsbReport06";
                DataTable expReport = Export_Report_Data(dt);
                DataColumn dc = new DataColumn();
                dc.ColumnName = "季別";
                expReport.Columns.Add(dc);
                // The caption goes only into row 0, the total row; for season 2 it reads "民國" +
                // year + "年度第2季".
                expReport.Rows[0]["季別"] = "民國" + year.ToString() + "年度第" + seasonType.ToString() + "季";

                Response.AppendCookie(new HttpCookie("hdfDownloadToken", hdfDownloadToken.Value));
                // The season is passed unpadded, so the output name ends with a single digit, such
                // as "2", before the "-06" suffix.
                Export_Excel_Custom_FileName(expReport, rptName, "57005", year.ToString(), seasonType.ToString());
               
            }
            else {
                JavaScriptExt.Alert("無資料可匯出。");
            }
            
        }

        /// <summary>
        /// Writes Data into the tsbReport06.xls template from ExcelRptPath and drops the
        /// ReportFooter and 參數設定 sheets. It saves to OutputRptPath as "da" + GovernmentNO + year +
        /// season + "-06" + a tick-precision timestamp + ".xls".
        /// </summary>
        private void Export_Excel_Custom_FileName( DataTable Data,string strRptFlag,string GovernmentNO,string year,string season)
        {
            ExcelHelper.ExcelRpt xls = new ExcelHelper.ExcelRpt();//實體化後重新命名下載檔名
            string ExcelRptPath = System.Web.Configuration.WebConfigurationManager.AppSettings["ExcelRptPath"];
            string OutputRptPath = System.Web.Configuration.WebConfigurationManager.AppSettings["OutputRptPath"];
            xls.OpenExcel(Server.MapPath(ExcelRptPath) + "\\" + strRptFlag + ".xls");
            xls.OutputFilePath = Server.MapPath(OutputRptPath);
            xls.OutputFileName = "da" + GovernmentNO + year + season;
            xls.DataTableToExcel(Data);
            xls.IsDownloadFile = true;
            xls.DeleteWorkSheet("ReportFooter");
            try
            {
                xls.DeleteWorkSheet("參數設定");
            }
            catch (Exception ex)
            {
                throw ex;
            }
            string dateTime = DateTime.Now.ToString("yyyyMMddHHmmssfffffff");
            string path = xls.OutputFilePath + xls.OutputFileName + "-06"+dateTime+".xls";
            // OutputFilePath is set to the full file path before SaveAsFile, with IsDownloadFile
            // already set to true.
            xls.OutputFilePath = path;
            xls.SaveAsFile(path, "XLS");
            Data = null;
            xls = null;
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
            DataTable dt;
            DB.tsbReports.DAT.tsbReport06 tsbReportObj = new DB.tsbReports.DAT.tsbReport06();

            // Passes the search values together with the year and the first and last month of the
            // season.
            dt = tsbReportObj.SelectData(this.SearchValue,tsbYear, startMonth, endMonth);
            return dt;
        }

        #region 匯出Excel
        /// <summary>
        /// Groups the rows by 工作計畫項目名稱. Each change of name adds a heading row that fills only 項目,
        /// and each input row adds a detail row with 項目 left blank. Each item's rows must be
        /// adjacent, or the item gets a second heading.
        /// </summary>
        private DataTable Export_Report_Data(DataTable Data)
        {
            DataTable ReportedRows = new DataTable();
            // 建構報表輸出資料DataTable。
            List<string> cols = new List<string>() { "項目", "用途", "補助對象", "本機關補助金額", "合計", "本季", "截至本季累計撥款金額", "是檢附領據", "是檢附會計報告", "是原始憑證送審計機關", "他機關補助金額", "團體自付金額" };
            for (int i = 0; i <= cols.Count - 1; i++)
            {
                DataColumn dc = new DataColumn();
                dc.ColumnName = cols[i];

                ReportedRows.Columns.Add(dc);
            }
            
            //宣告此報表中，需要計算加總欄位
            List<string> sumCols = new List<string>();
            // Index order: 0 is 本機關補助金額, 1 is 合計, 2 is 本季, 3 is 截至本季累計撥款金額, 4 is 他機關補助金額 and 5 is
            // 團體自付金額. sumValue, Updata_AllData and the total row all use this order.
            sumCols.Add("本機關補助金額");
            sumCols.Add("合計");
            sumCols.Add("本季");
            sumCols.Add("截至本季累計撥款金額");
            sumCols.Add("他機關補助金額");
            sumCols.Add("團體自付金額");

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
                if ((tmpValue == "") || (tmpValue != Data.Rows[i]["工作計畫項目名稱"].ToString()))
                {
                    //tmpValue 第一次判斷
                    DataRow dr_Project = ReportedRows.NewRow();
                    tmpValue = Data.Rows[i]["工作計畫項目名稱"].ToString();
                    //新增項目行
                    dr_Project["項目"] = Data.Rows[i]["工作計畫項目名稱"].ToString();
                    ReportedRows.Rows.Add(dr_Project);
                    //Key值增加1
                    currentKey += 1;
                    updateRow.Add(currentKey, tmp_Money_Sum);
                    //更新lastkey與本次金額
                    if (updateRow.ContainsKey(lastKey))
                    {
                        // When a new item starts, the previous heading's entry takes Update_Data
                        // of the sums collected so far; for the first heading, that is the list
                        // from Init_Data.
                        updateRow[lastKey] = MyFun.Update_Data(tmp_Money_Sum);
                    }
                    lastKey = currentKey;
                    //歸零本次計算
                    tmp_Money_Sum = MyFun.Reset_Data(tmp_Money_Sum);
                }

                DataRow dr_Money = ReportedRows.NewRow();
                dr_Money["項目"] = "";
                dr_Money["用途"] = Data.Rows[i]["補助事項或用途"].ToString();
                dr_Money["補助對象"] = Data.Rows[i]["補助對象"].ToString();
                dr_Money["本機關補助金額"] = Data.Rows[i]["本機關補助金額"].ToString();
                dr_Money["合計"] = Data.Rows[i]["合計"].ToString();
                dr_Money["本季"] = Data.Rows[i]["本季"].ToString();
                dr_Money["截至本季累計撥款金額"] = Data.Rows[i]["截至本季累計撥款金額"].ToString();
                // The three check columns are set to "V" on every detail row; heading and total
                // rows leave them empty.
                dr_Money["是檢附領據"] = "V";
                dr_Money["是檢附會計報告"] = "V";
                dr_Money["是原始憑證送審計機關"] = "V";
                dr_Money["他機關補助金額"] = Data.Rows[i]["他機關補助金額"].ToString();
                dr_Money["團體自付金額"] = Data.Rows[i]["團體自付金額"].ToString();

                //新增項目金額行
                currentKey += 1;
                // Added after currentKey was advanced, so the counter matches this row's index.
                ReportedRows.Rows.Add(dr_Money);

                //將計算所需的值建成List
                List<String> sumValue = new List<string>();
                sumValue.Add(Data.Rows[i]["本機關補助金額"].ToString());
                sumValue.Add(Data.Rows[i]["合計"].ToString());
                sumValue.Add(Data.Rows[i]["本季"].ToString());
                sumValue.Add(Data.Rows[i]["截至本季累計撥款金額"].ToString());
                sumValue.Add(Data.Rows[i]["他機關補助金額"].ToString());
                sumValue.Add(Data.Rows[i]["團體自付金額"].ToString());
                //計算
                tmp_Money_Sum = MyFun.Sum_Data(tmp_Money_Sum, sumValue);
                All_Money_Sum = MyFun.Sum_Data(All_Money_Sum, sumValue);
            }
            //記得把最後的狀態存起來
            if (updateRow.Keys.Count > 0)
            {
                // Stores the last item's sums, which no later heading would write.
                updateRow[lastKey] = tmp_Money_Sum;
            }
            //核心：更新金額行
            ReportedRows = Updata_AllData(ReportedRows, updateRow);

            //新增最後一行
            DataRow dr_finalRow = ReportedRows.NewRow();
            // The total row is inserted at index 0 only after Updata_AllData has used the
            // unshifted indexes; it carries the label in 項目 and the six grand totals.
            dr_finalRow["項目"] = "範例機關總計";
            dr_finalRow["本機關補助金額"] = All_Money_Sum[0];
            dr_finalRow["合計"] = All_Money_Sum[1];
            dr_finalRow["本季"] = All_Money_Sum[2];
            dr_finalRow["截至本季累計撥款金額"] = All_Money_Sum[3];
            dr_finalRow["他機關補助金額"] = All_Money_Sum[4];
            dr_finalRow["團體自付金額"] = All_Money_Sum[5];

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
            // Edits the table in place, writing the six sums into each heading row in sumCols
            // index order.
            DataTable new_dt = dt;
            foreach (KeyValuePair<int, List<double>> key in Data)
            {
                new_dt.Rows[key.Key]["本機關補助金額"] = key.Value[0];
                new_dt.Rows[key.Key]["合計"] = key.Value[1];
                new_dt.Rows[key.Key]["本季"] = key.Value[2];
                new_dt.Rows[key.Key]["截至本季累計撥款金額"] = key.Value[3];
                new_dt.Rows[key.Key]["他機關補助金額"] = key.Value[4];
                new_dt.Rows[key.Key]["團體自付金額"] = key.Value[5];
            }
            return new_dt;
        }
        #endregion
    }
}
