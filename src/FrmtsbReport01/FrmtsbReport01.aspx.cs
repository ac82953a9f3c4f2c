/*
 * Builds an Excel report of commissioned projects and their spending, plus a cover sheet and a
 * file-link grid, for the year held in DefYear. Each button click first repeats the menu-right
 * check, then fills SearchValue from the search panel before querying. getExportReport turns the
 * query rows into detail, subtotal and total rows, and fills the note state through
 * getRemarksString as it goes. getFootMemo then numbers those notes and records how remark items
 * map to note numbers, and mappingMemo uses that mapping to rewrite each row's remark. This order
 * matters: each step reads state that the previous one filled.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Core.BaseForm;
using Unity;
using codDepartNameT.Interface.Service;
using codOutlayCodeT.Interface.Service;
using codOutlayCodeT.Domain.DTOs;
using codPlanCodeT.Interface.Service;
using codPlanCodeT.Domain.DTOs;
using ShareFunc;
using DBConvert = ShareFunc.DBConvert;
using codDepartNameT.Domain.DTOs;
using ShareTable.DAO;
using MyLibrary;
using ExcelHelper;
using tsbCityT.Domain.DTOs;
using tsbCityT.Interface.Service;
using System.Data.SqlClient;
using DB.tsbReports.DAT;




namespace UI.tsbReports.Web.FrmtsbReport01
{
    public partial class Default : basePage
    {
        /// <summary>
        /// Remark items collected across all rows, each item once; getFootMemo passes them to
        /// SelectMemoData to fetch the note texts.
        /// </summary>
        private List<string> _memoList = null;
		/// <summary>
		/// fimPK values of every detail row, in report order; getGridData reads them to build the
		/// file-link grid.
		/// </summary>
		private List<string> _fimPKList = null;
		/// <summary>
		/// Maps a generated key ("委託1", "委託2", …) to a distinct approval number, so rows sharing a
		/// number share one note.
		/// </summary>
		private Dictionary<string, string> _oANMemoDic = null;   // 公文號(片語)
		/// <summary>
		/// Maps a tsbAliasNo to its note label ("註N"); getFootMemo fills it and mappingMemo reads
		/// it.
		/// </summary>
		private Dictionary<string, string> _remarkMapping = null;


        #region IOC Container: Unity
        [Dependency]
        public IcodDepartNameService _codDepartNameService { get; set; }
        [Dependency]
        public IcodOutlayCodeService _codOutlayCodeService { get; set; }


        #endregion

        /// <summary>
        /// Runs on every request, so the menu-right check also guards postbacks; the controls and
        /// default dates are filled only on the first load.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            string menu = this.checkMenuRight();
            hdfMenuID.Value = menu;
            if (!IsPostBack)
            {
                BindControlsData();
                // The start date defaults to January 1 of DefYear, e.g. "113/01/01" when DefYear
                // is 113.
                this.txtStartDate.Text = this.DefYear.ToString() + "/01/01";
                this.txtEndDate.Text = DBConver.ToRocDate(DateTime.Now);
            }
        }

        /// <summary>
        /// Looks up the caller's right on the MenuID query value and stores it in Mod. An empty
        /// right shows a message and ends the response, so no caller code after it runs.
        /// </summary>
        private string checkMenuRight()
        {
            string menu = Request.QueryString["MenuID"];
            using (sysMenuBaseDAO dao = new sysMenuBaseDAO())
            {
                this.Mod = dao.checkMenu(menu, this.UserNo);
            }
            if (string.IsNullOrWhiteSpace(Mod))
            {
                ToolsFun.WebMsgFun.Show("您沒有權限進入此單元。");
                Response.End();
            }
            return menu;
        }

        /// <summary>
        /// Fills the search drop-downs. Every list except the pass flag starts with a blank-valued
        /// "..............." item that stands for no filter.
        /// </summary>
        private void BindControlsData()
        {
            using (codPlanCodeDAO dao = new codPlanCodeDAO())
            {
                var dt = ShareFunc.DBFunc.ModelToDT(dao.getList(DBConver.ToShort(this.DefYear)));
                ShareFunc.TmbmFunc.BindPlanDDL(ddltsbPlanCode, dt, "", "", true);//計畫編號
            }

            #region 動支科目

            // Only outlay codes whose version equals DefYear and whose code starts with "0251" are
            // offered.
            var datas = _codOutlayCodeService.SelectAllData().Where(x => x.codCodeVer == DefYear && x.oulOutlayCode.StartsWith("0251"));
            this.ddltsbOutlayCode.Items.Clear();
            this.ddltsbOutlayCode.Items.Add(new ListItem("...............", ""));
            foreach (codOutlayCodeDTO data in datas)
            {
                // The display text puts the code in brackets first, e.g. code X with name Y shows
                // "[X] Y". This changes the DTO's name in place.
                data.oulOutlayName = "[" + data.oulOutlayCode + "] " + data.oulOutlayName;
                ListItem Item = new ListItem(data.oulOutlayName, data.oulOutlayCode);
                this.ddltsbOutlayCode.Items.Add(Item);
            }

            #endregion

            #region 預算分攤單位

            IEnumerable<codDepartNameDTO> IE_DATA = _codDepartNameService.SelectAllData();

            this.ddltsbBgtUnitNo.Items.Clear();
            this.ddltsbMarkUnitNo.Items.Clear();
            this.ddltsbBgtUnitNo.Items.Add(new ListItem("...............", ""));
            this.ddltsbMarkUnitNo.Items.Add(new ListItem("...............", ""));

            foreach (codDepartNameDTO dr in IE_DATA)
            {
                // Each list gets its own ListItem, because a ListItem carries its own Selected
                // state and one instance shared by two lists would tie their selections together.
                ListItem Item = new ListItem(dr.dptName, dr.dptCode); 
                ListItem Item2 = new ListItem(dr.dptName, dr.dptCode);
                this.ddltsbBgtUnitNo.Items.Add(Item);
                this.ddltsbMarkUnitNo.Items.Add(Item2);
            }

            #endregion

            #region 作業決行

            ddltsbPassFlag.Items.Clear();
            ddltsbPassFlag.Items.Add(new ListItem("...............", ""));
            ddltsbPassFlag.Items.Add(new ListItem("是", "1"));
            ddltsbPassFlag.Items.Add(new ListItem("否", "0"));
            // The pass flag defaults to "1" (是), so a first search is limited to that value unless
            // the user changes it.
            ddltsbPassFlag.SelectedValue = "1";
            #endregion
        }

        /// <summary>
        /// Handles the Excel export and, for any other button routed here, the file-link grid. Both
        /// paths need the same query and the same getExportReport pass, because that pass fills
        /// _fimPKList.
        /// </summary>
        protected void btnExport_Click(object sender, EventArgs e)
        {
            this.checkMenuRight();
            SearchValue.Clear();
            DataFunc.SetSearchValue(SearchValue, pnlSearch, this.DefYear.ToString());


            string PassFlag = ddltsbPassFlag.SelectedItem.Value;
            // The start date is moved five years earlier before the query. The ?. lets an
            // unparsable start date pass on as null instead of throwing.
            string startDate = DBConver.ToADDate(DBConver.ToDate(this.txtStartDate.Text)?.AddYears(-5));
            string endDate = DBConver.ToADDate(DBConver.ToDate(this.txtEndDate.Text));
			// The page object is new on each request, so the note state is rebuilt from scratch
			// for every click.
			this._memoList = new List<string>();
			this._oANMemoDic = new Dictionary<string, string>();
            _fimPKList = new List<string>();
            _remarkMapping = new Dictionary<string, string>();

            System.Data.DataTable dt = getReport_Data(DefYear, startDate, endDate, PassFlag);
            if (dt.Rows.Count > 0)
            {
                string reportName = "tsbReport01";

                //設定列印欄位
                System.Data.DataTable ExportReportData = getExportReport(dt);




                Button btn = sender as Button;
                if (btn.ID == "btnExport") // 匯出Excel
                {
                    // 備註（表尾附註／條文）
                    ExportReportData.Columns.Add("FootMemo");
                    // Rows[0] exists here because dt had rows and getExportReport copies each one.
                    // Foot notes and the title are stored only on the first row. getFootMemo must
                    // run before mappingMemo, since it fills _remarkMapping.
                    ExportReportData.Rows[0]["FootMemo"] = getFootMemo(DefYear);
                    this.mappingMemo(ExportReportData);

                    // 抬頭
                    ExportReportData.Columns.Add("DataDate");
                    ExportReportData.Rows[0]["DataDate"] = "中華民國" + this.DefYear + "年度";

                    //新增Cookie作業，使檔案下載完成後出現提示訊息
                    Response.AppendCookie(
                        new HttpCookie("hdfDownloadToken", hdfDownloadToken.Value)
                        );

                    //執行匯出Excel作業
                    ShowExcelObj.ShowExcel(ExportReportData, reportName + ".xls");
                }
                else
                {
                    // The grid shows file links for the fimPK values that getExportReport
                    // collected just above.
                    System.Data.DataTable FileLinkData = this.getGridData();
                    bindGridData(FileLinkData);
                }
            }
            else
            {
                // With no data, the grid is also cleared by binding null.
                JavaScriptExt.Alert("無資料可匯出。");
                bindGridData(null);
            }
        }


        private System.Data.DataTable getReport_Data(int tsbYear, string startDate, string endDate, string passFlag)
        {
            System.Data.DataTable DT;
            DB.tsbReports.DAT.tsbReport01 rp = new DB.tsbReports.DAT.tsbReport01();
            DT = rp.SelectData(SearchValue, tsbYear, startDate, endDate, passFlag);
            return DT;
        }

        /// <summary>
        /// 表尾附註
        /// </summary>
        /// <returns></returns>
        private string getFootMemo(Int16 tsbYear)
        {
            // Approval-number notes come first, as 註1…註N. Notes fetched from the memo table follow
            // them, numbered from N+1.
            string Result = "";

            #region 組公文號(片語)註解

            // Uses the dictionary's enumeration order. Its keys are "委託" plus a running count, so
            // key 委託k should match 註k here.
            for (int i = 0; i < this._oANMemoDic.Count; i++)
            {
                string number = "註" + (1 + i).ToString();
                Result += string.Format("{0}：委託機關核准文號：{1}{2}", number, this._oANMemoDic.ElementAt(i).Value, System.Environment.NewLine);
            }
            var tb = new tsbReport01();
            var tbMemo = tb.SelectMemoData(_memoList, tsbYear);
            for (int k = 0; k < tbMemo.Rows.Count; k++)
            {
                string memoName = tbMemo.Rows[k].Field<string>("tsbMemoName");
                string aliasNo = tbMemo.Rows[k].Field<string>("tsbAliasNo");
                // Rows with an empty memo name are skipped, but numbering follows k, so a skipped
                // row still uses up its number.
                if (string.IsNullOrEmpty(memoName))
                    continue;
                // A leading '#' is removed from the note text before it is shown.
                if (memoName[0] == '#')
                    memoName = memoName.Substring(1);

                // Example: with two approval numbers, the first memo row (k = 0) becomes 註3.
                string number = "註" + (1 + this._oANMemoDic.Count + k).ToString();
                Result += string.Format("{0}：{1}{2}", number, memoName, System.Environment.NewLine);
                // Dictionary.Add throws on a repeated key, so each tsbAliasNo returned for the
                // query must be distinct.
                this._remarkMapping.Add(aliasNo, number);
            }

            #endregion

            return Result;
        }




        /// <summary>
        /// Returns an empty table when no detail rows were collected, so the grid binds with no
        /// rows instead of running a query.
        /// </summary>
        private System.Data.DataTable getGridData()
        {
            if (0 < this._fimPKList.Count)
                return new DB.tsbReports.DAT.tsbReport01().SelectShowFileData(this._fimPKList, "../../FUMS/Kernel/filex/?v=", "&s=R&k=");
            else
                return new System.Data.DataTable();
        }

        public void bindGridData(System.Data.DataTable dt)
        {
            this.GridView1.DataSource = dt;
            this.GridView1.DataBind();
        }

        /// <summary>
        /// Copies the query rows into the export layout. One group is made per (用途別年度, 科目) pair,
        /// with years in descending order. Each group gets its detail rows and then a 小計 row. A
        /// 年度總計 row is added when the year changes, and another after the last group, followed by
        /// one 總計 row. Example: groups (113,A),(113,B),(112,C) give A rows, A 小計, B rows, B 小計,
        /// 113年度總計, C rows, C 小計, 112年度總計, 總計.
        /// </summary>
        private System.Data.DataTable getExportReport(System.Data.DataTable Data)
        {
            System.Data.DataTable RD = new System.Data.DataTable();
            #region 欄位名稱
            List<string> NameList = new List<string>() {
                "年度",
                "接受委託單位或個人名稱",
                "動支編號" ,
                 "組室",
                 "承辦人" ,
                 "委託辦理事項",
                 "合約金額" ,
                 "訂約日期" ,
                 "預定完成時間" ,
                 "實際完成時間" ,
                 "科目" ,
                 "實現數" ,
                 "應付數" ,
                 "保留數" ,
                 "合計"  ,
                 "按政府採購法辦理Y" ,
                 "按政府採購法辦理N" ,
                 "行政及政策類" ,
                 "科學及技術類" ,
                 "其他委託事項" ,
                 "報告Y" ,
                 "報告N" ,
                 "評審Y" ,
                 "評審N" ,
                 "存參" ,
                 "納入計畫實施" ,
                 "其他",
                 "備註",
                 "ColorVal"
            };
            #endregion

            foreach (string i in NameList)
                RD.Columns.Add(i);

            // list is a deferred LINQ query, so each later Where or Sum over it runs the grouping
            // again over Data.
            var list = Data.AsEnumerable()
                .GroupBy(m => new { codCodeVer = m.Field<Int16>("用途別年度"), plnPlanName = m.Field<string>("科目") })
                .OrderByDescending(x => x.Key.codCodeVer);

            // code tracks the year of the groups being written. It starts at 0 and takes the first
            // group's year on the first pass.
            short code = 0;
            DataRow dr = null;
            foreach (var data in list)
            {
                if (code == 0)
                {
                    code = data.Key.codCodeVer;
                }

                // A year change means every group of the previous year has been written, so that
                // year's total goes out before the new year's rows.
                if (code != data.Key.codCodeVer)
                {
                    var codPlan = list.Where(m => m.Key.codCodeVer == code);
                    dr = RD.NewRow();
                    dr["委託辦理事項"] = code + "年度總計";
                    // Totals cover only 合約金額, 實現數, 保留數 and 合計. They are summed from the source
                    // rows, so a row shown as 無簽約 still adds its raw 合約金額 value.
                    dr["合約金額"] = codPlan.Sum(m => m.Sum(k => DBConver.ToDecimal(k["合約金額"]))).ToString();
                    dr["實現數"] = codPlan.Sum(m => m.Sum(k => DBConver.ToDecimal(k["實現數"]))).ToString();
                    dr["保留數"] = codPlan.Sum(m => m.Sum(k => DBConver.ToDecimal(k["保留數"]))).ToString();
                    dr["合計"] = codPlan.Sum(m => m.Sum(k => DBConver.ToDecimal(k["合計"]))).ToString();
                    dr["ColorVal"] = "15";

                    RD.Rows.Add(dr);

                    code = data.Key.codCodeVer;
                }

                foreach (DataRow RyDr in data)
                {
                    dr = RD.NewRow();

                    dr["年度"] = RyDr["用途別年度"].ToString();
                    dr["接受委託單位或個人名稱"] = RyDr["接受委託單位或個人名稱"].ToString();
                    dr["動支編號"] = RyDr["動支編號"].ToString();
                    dr["組室"] = RyDr["組室"].ToString();
                    dr["承辦人"] = RyDr["承辦人"].ToString();
                    dr["委託辦理事項"] = RyDr["委託辦理事項"].ToString();
                    // When 無合約金額 is "1", the contract amount shows 無簽約 and the contract date is
                    // left blank.
                    if ("1".Equals(RyDr["無合約金額"].ToString()))
                    {
                        dr["合約金額"] = "無簽約";
                        dr["訂約日期"] = "";
                    }
                    else
                    {
                        dr["合約金額"] = RyDr["合約金額"].ToString();
                        dr["訂約日期"] = Convert_Date(RyDr["訂約日期"].ToString());
                    }
                    dr["預定完成時間"] = Convert_Date(RyDr["預定完成時間"].ToString());
                    dr["實際完成時間"] = Convert_Date(RyDr["實際完成時間"].ToString());
                    dr["科目"] = RyDr["科目"].ToString();
                    dr["實現數"] = RyDr["實現數"].ToString();
                    dr["應付數"] = RyDr["應付數"].ToString();
                    dr["保留數"] = RyDr["保留數"].ToString();
                    dr["合計"] = RyDr["合計"].ToString();
                    dr["按政府採購法辦理Y"] = RyDr["按政府採購法辦理Y"].ToString();
                    dr["按政府採購法辦理N"] = RyDr["按政府採購法辦理N"].ToString();
                    dr["行政及政策類"] = RyDr["行政及政策類"].ToString();
                    dr["科學及技術類"] = RyDr["科學及技術類"].ToString();
                    dr["其他委託事項"] = RyDr["其他委託事項"].ToString();
                    dr["報告Y"] = RyDr["報告Y"].ToString();
                    dr["報告N"] = RyDr["報告N"].ToString();
                    dr["評審Y"] = RyDr["評審Y"].ToString();
                    dr["評審N"] = RyDr["評審N"].ToString();
                    dr["存參"] = RyDr["存參"].ToString();
                    dr["納入計畫實施"] = RyDr["納入計畫實施"].ToString();
                    dr["其他"] = RyDr["其他"].ToString();
                    // Builds the remark from the note keys and reason texts, and records them in
                    // the note state as a side effect.
                    dr["備註"] = this.getRemarksString(RyDr);
                    this._fimPKList.Add(RyDr["fimPK"].ToString());

                    RD.Rows.Add(dr);
                }

                // Subtotal row for this (year, 科目) group. ColorVal is "36" here and "15" on year
                // and grand totals.
                dr = RD.NewRow();
                dr["委託辦理事項"] = "小計";
                dr["合約金額"] = data.Sum(m => DBConver.ToDecimal(m["合約金額"])).ToString();
                dr["科目"] = data.Key.plnPlanName;
                dr["實現數"] = data.Sum(m => DBConver.ToDecimal(m["實現數"])).ToString();
                dr["保留數"] = data.Sum(m => DBConver.ToDecimal(m["保留數"])).ToString();
                dr["合計"] = data.Sum(m => DBConver.ToDecimal(m["合計"])).ToString();
                dr["ColorVal"] = "36";

                RD.Rows.Add(dr);




            }

            // The loop only writes a year total when the year changes, so the last year's total is
            // written here.
            var cp = list.Where(m => m.Key.codCodeVer == code);
            dr = RD.NewRow();
            dr["委託辦理事項"] = code + "年度總計";
            dr["合約金額"] = cp.Sum(m => m.Sum(k => DBConver.ToDecimal(k["合約金額"]))).ToString();
            dr["實現數"] = cp.Sum(m => m.Sum(k => DBConver.ToDecimal(k["實現數"]))).ToString();
            dr["保留數"] = cp.Sum(m => m.Sum(k => DBConver.ToDecimal(k["保留數"]))).ToString();
            dr["合計"] = cp.Sum(m => m.Sum(k => DBConver.ToDecimal(k["合計"]))).ToString();
            dr["ColorVal"] = "15";

            RD.Rows.Add(dr);


            dr = RD.NewRow();
            dr["委託辦理事項"] = "總計";
            dr["合約金額"] = list.Sum(m => m.Sum(k => DBConver.ToDecimal(k["合約金額"]))).ToString();
            dr["實現數"] = list.Sum(m => m.Sum(k => DBConver.ToDecimal(k["實現數"]))).ToString();
            dr["保留數"] = list.Sum(m => m.Sum(k => DBConver.ToDecimal(k["保留數"]))).ToString();
            dr["合計"] = list.Sum(m => m.Sum(k => DBConver.ToDecimal(k["合計"]))).ToString();
            dr["ColorVal"] = "15";

            RD.Rows.Add(dr);

            return RD;
        }

        /// <summary>
        /// Returns this row's remark items joined by "、". A new approval number gets the next key,
        /// e.g. the third distinct number gets "委託3". A number seen before reuses its earlier key.
        /// </summary>
        private string getRemarksString(DataRow dr)
        {
            List<string> array = new List<string>();
            string otherNumber = ShareFunc.DBConvert.ToConvert<string>(dr["委託機關核准文號"], "");
            if (!string.IsNullOrEmpty(otherNumber))
            {
                if (!this._oANMemoDic.ContainsValue(otherNumber))
                {
                    string number = "委託" + (this._oANMemoDic.Count + 1).ToString();
                    this._oANMemoDic.Add(number, otherNumber);
                    array.Add(number);
                }
                else
                {
                    var member = this._oANMemoDic.Where(m => m.Value == otherNumber).First();
                    array.Add(member.Key);
                }
            }

            // Reason fields are added in this fixed order. Empty values are skipped, and so is any
            // text already in this row's list.
            var memoFields = new string[]{
                "訂約日期超過當年度0630者之原因","完成時間若超過當年度1231者之原因",
                "未依約完成之原因","按政府採購法辦理選否之原因",
                "有無報告選無之原因","有無評審選無之原因",
                "委託事項報告處理選存參或其他之原因"};
            foreach (string field in memoFields)
            {
                string str = ShareFunc.DBConvert.ToConvert<string>(dr[field], "");
                if (!string.IsNullOrEmpty(str) && array.Count(m => m.Equals(str)) == 0)
                    array.Add(str);
            }
            // Adds each item to _memoList once, so SelectMemoData gets every distinct item across
            // the report.
            if (0 < array.Count)
            {
                foreach (var m in array)
                {
                    if (this._memoList.Count(s => s.Equals(m)) == 0)
                        this._memoList.Add(m);
                }
            }

            string memo = string.Join("、", array.ToArray());
            return memo;
        }

        /// <summary>
        /// 備註編號轉換
        /// </summary>
        /// <param name="dataDt">主表匯出</param>
        private void mappingMemo(DataTable dataDt)
        {
            foreach (DataRow dr in dataDt.Rows)
            {
                string otherMemo = "";
                string value = dr["備註"].ToString();
                if (!string.IsNullOrEmpty(value))
                {
                    List<string> array = new List<string>();
                    var values = value.Split(new string[] { "、" }, StringSplitOptions.None);
                    foreach (string item in values)
                    {
                        if (this._oANMemoDic.ContainsKey(item))
                            array.Add("註" + item.Substring(2));
                        else if (this._remarkMapping.ContainsKey(item))
                            array.Add(this._remarkMapping[item]);
                    }
                    otherMemo = string.Join("、", array);
                }
                dr["備註"] = otherMemo;
            }
        }




        /// <summary>
        /// Turns a slash-separated Western date into year-month-day text with the year minus 1911,
        /// e.g. "2024/03/05" → "113年03月05日". An empty input returns "". The input needs at least
        /// three parts.
        /// </summary>
        private string Convert_Date(string db_date)
        {
            string Return = "";
            if (!string.IsNullOrEmpty(db_date))
            {
                string[] da = db_date.Split(new char[] { '/' });
                Return = (ToolsFun.StrFun.atoi(da[0]) - 1911).ToString() + "年" + da[1] + "月" + da[2] + "日";
            }
            else
                Return = "";
            return Return;
        }

        /// <summary>
        /// 產生封面
        /// </summary>
        protected void btnCover_Click(object sender, EventArgs e)
        {
            // Repeats the right check and the search setup like the export, although the cover
            // uses only DefYear.
            this.checkMenuRight();
            SearchValue.Clear();
            DataFunc.SetSearchValue(SearchValue, pnlSearch, this.DefYear.ToString());
            System.Data.DataTable RD = new System.Data.DataTable();
            #region 欄位名稱
            List<string> NameList = new List<string>() {
                "DataYear",
                 "DataDate",
                "ReportName"
            };
            #endregion

            foreach (string i in NameList)
                RD.Columns.Add(i);

            DataRow dr = RD.NewRow();
            dr["DataYear"] = this.DefYear + "年度";
            // For DefYear 113 this gives "〈113年01月01日至113年12月31日〉", which covers the whole year
            // whatever dates were entered.
            dr["DataDate"] = "〈" + this.DefYear + "年01月01日至" + this.DefYear + "年12月31日〉";
            dr["ReportName"] = "委託辦理計畫(事項)經費報告表";
            RD.Rows.Add(dr);

            //執行匯出Excel作業
            ShowExcelObj.ShowExcel(RD, "Cover.xls");
        }

    }

}
