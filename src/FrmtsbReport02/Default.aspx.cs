/*
 * Builds a yearly grant-report page: a menu permission check gates each request, dropdowns are
 * filled on first load, and the export button turns query rows into a hierarchical Excel sheet or
 * a grid of attachment links. Query rows flow through getExportReport, which writes heading,
 * detail and subtotal rows for each category level while collecting remark values into _memoList
 * and attachment keys into _fimPKList. For the Excel path, getFootMemo then turns _memoList into
 * numbered notes and fills _remarkMapping, and mappingMemo rewrites the remark cells with those
 * labels, so the three calls must run in that order. The grid path instead reads _fimPKList
 * through getGridData, and btnCover_Click exports a separate one-row cover sheet.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using UI.tsbReports.Web.Account;
using ToolsFun;
using System.Data;
using DB.tsbReports.DAT;
using System.Linq;
using System.Collections.Generic;
using ExcelHelper;
using Unity;
using codDepartNameT.Domain.DTOs;
using codDepartNameT.Interface.Service;
using codOutlayCodeT.Interface.Service;
using codOutlayCodeT.Domain.DTOs;
using ShareTable;
using ShareTable.DAO;
using Core.BaseForm;
using ShareFunc.Library;
using ShareFunc;

namespace UI.tsbReports.Web.FrmtsbReport02
{
    public partial class Default : basePage
    {
        /// <summary>
        /// Distinct remark values collected by getRemarksString across the whole export;
        /// getFootMemo sends them to SelectMemoData to find the note text.
        /// </summary>
        private List<string> _memoList;

        /// <summary>
        /// Attachment keys, one entry per detail row written by getExportReport; a row that is
        /// written at more than one category level adds its key once per write.
        /// </summary>
        private List<string> _fimPKList;

        /// <summary>
        /// Maps each memo alias (tsbAliasNo) to its "註n" label; getFootMemo fills it and
        /// mappingMemo reads it, so it is empty until getFootMemo has run.
        /// </summary>
        private Dictionary<string, string> _remarkMapping;

        string[] _remarkCol = new string[] { };  //只有要合併、計算的才要

        /// <summary>
        /// 屬單位預算科目設定
        /// </summary>
        [Dependency]
        public IcodDepartNameService _codDepartNameService { get; set; }

        /// <summary>
        /// 科目設定
        /// </summary>
        [Dependency]
        public IcodOutlayCodeService _codOutlayCodeService { get; set; }
        /// <summary>
        /// The menu permission check runs on every request, postbacks included, before any control
        /// is touched.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

            string _menuID = Request.QueryString["MenuID"];

            using (sysMenuBaseDAO dao = new sysMenuBaseDAO())
            {
                Mod = dao.checkMenu(_menuID, UserNo);
            }


            if (string.IsNullOrWhiteSpace(Mod))
            {
                WebMsgFun.Show("您沒有權限進入此單元。");
                // Response.End stops the request here, so a user without a menu mode never reaches
                // the binding or export code below.
                Response.End();
            }

            hdfMenuID.Value = _menuID;

            // Dropdown items and default dates are set only on the first request; on postbacks the
            // user's selections are kept.
            if (!Page.IsPostBack)
            {
                BindControlsData();
                // The default range runs from the first day of DefYear to today's date as
                // formatted by DBConver.ToRocDate.
                txtStartDate.Text = DefYear.ToString() + "/01/01";
                txtEndDate.Text = DBConver.ToRocDate(DateTime.Now);
            }

        }

        #region BindControlsData
        /// <summary>
        /// Fills every search dropdown; each list starts with a dotted placeholder whose empty
        /// value means no filter, except ddlMoneyType, whose placeholder carries "3".
        /// </summary>
        private void BindControlsData()
        {

            using (codPlanCodeDAO dao = new codPlanCodeDAO())
            {
                DataTable dt = ShareFunc.DBFunc.ModelToDT(dao.getList(DBConver.ToShort(DefYear)));

                ShareFunc.TmbmFunc.BindPlanDDL(ddltsbPlanCode, dt, "", "", true);
            }


            // Only outlay codes of the current code version (codCodeVer equal to DefYear) that
            // begin with "04" are offered, each labelled "[code] name".
            var src = _codOutlayCodeService.SelectAllData()
                        .Where(x => x.codCodeVer == DefYear && x.oulOutlayCode.StartsWith("04"));

            ddltsbOutlayCode.Items.Clear();
            ddltsbOutlayCode.Items.Add(new ListItem("...............", ""));

            foreach (var a in src)
            {
                a.oulOutlayName = "[" + a.oulOutlayCode + "] " + a.oulOutlayName;
                ListItem li = new ListItem(a.oulOutlayName, a.oulOutlayCode);
                ddltsbOutlayCode.Items.Add(li);
            }


            var src2 = _codDepartNameService.SelectAllData();

            ddltsbBgtUnitNo.Items.Clear();
            ddltsbMarkUnitNo.Items.Clear();

            ddltsbBgtUnitNo.Items.Add(new ListItem("...............", ""));
            ddltsbMarkUnitNo.Items.Add(new ListItem("...............", ""));

            foreach (codDepartNameDTO dr in src2)
            {

                // Each dropdown gets its own ListItem object; sharing one instance between two
                // lists would also share its Selected state.
                ListItem li1 = new ListItem(dr.dptName, dr.dptCode);
                ListItem li2 = new ListItem(dr.dptName, dr.dptCode);

                ddltsbBgtUnitNo.Items.Add(li1);
                ddltsbMarkUnitNo.Items.Add(li2);

            }
            

            ddltsbPassFlag.Items.Clear();
            ddltsbPassFlag.Items.Add(new ListItem("...............", ""));
            ddltsbPassFlag.Items.Add(new ListItem("是", "1"));
            ddltsbPassFlag.Items.Add(new ListItem("否", "0"));
            // The pass-flag filter defaults to "1" rather than to the placeholder.
            ddltsbPassFlag.SelectedValue = "1";


            ddlMoneyType.Items.Clear();
            ddlMoneyType.Items.Add(new ListItem(".....","3"));
            ddlMoneyType.Items.Add(new ListItem("暫付金額", "1"));
            ddlMoneyType.Items.Add(new ListItem("實支金額", "2"));

        }

        #endregion
        #region 控制項功能


        /// <summary>
        /// Handles the Excel export when the sender's ID is "btnExport"; any other button wired
        /// here shows the attachment grid instead.
        /// </summary>
        protected void btnExport_Click(object sender, EventArgs e)
        {


            SearchValue.Clear();
            // SearchValue is rebuilt from the controls in pnlSearch, and getReport_Data passes it
            // on to the query.
            DataFunc.SetSearchValue(SearchValue, pnlSearch, DefYear.ToString());




            string tsbPassFlag = ddltsbPassFlag.SelectedItem.Value;
            string PrePayCash = ddlMoneyType.SelectedItem.Value; //判斷 暫付款、實支數
            string startDate = txtStartDate.Text;
            string endDate = txtEndDate.Text;

            startDate = WebDateFun.StrToDate(startDate, 0);
            endDate = WebDateFun.StrToDate(endDate, 0);

            // The three memo and attachment collections are reset before getExportReport, which is
            // the first call that writes to them.
            _memoList = new List<string>();
            _fimPKList = new List<string>();
            _remarkMapping = new Dictionary<string, string>();

            DataTable report_Data = getReport_Data(DefYear, startDate, endDate, tsbPassFlag, PrePayCash);

            if (report_Data.Rows.Count > 0)
            {
                // Detail rows must be built before getFootMemo and getGridData run, because
                // building them is what fills _memoList and _fimPKList.
                DataTable export_report = getExportReport(report_Data);   

                Button clickBtn = sender as Button;

                if (clickBtn.ID == "btnExport")
                {
                    export_report.Columns.Add("FootMemo");
                    // FootMemo and DataDate are set only on the first export row; all other rows
                    // leave these columns empty.
                    export_report.Rows[0]["FootMemo"] = getFootMemo(DefYear);

                    // This must follow getFootMemo, since _remarkMapping is empty until the notes
                    // have been numbered.
                    mappingMemo(export_report);

                    export_report.Columns.Add("DataDate");
                    export_report.Rows[0]["DataDate"] = $"中華民國{DefYear}年度"; 

                    string fileName = $"tsbReport02";
                    // The hidden field's token is sent back as a cookie along with the file
                    // response.
                    Response.AppendCookie(new HttpCookie("hdfDownloadToken", hdfDownloadToken.Value));
                    
                    ExcelHelper.ShowExcelObj.ShowExcel(export_report, fileName+".xls", null, true, null, true, null, 1, 0,"1",null,null);

                }
                else
                {
                    // getGridData reads _fimPKList, which getExportReport filled with the rows'
                    // attachment keys.
                    DataTable result = getGridData();
                    foreach (DataRow dr in result.Rows)
                    {
                        // A non-empty attachment code is shown with the "附件" prefix; an empty or
                        // null one is left as it is.
                        var fidMemo = ShareFunc.DBConvert.ToConvert<string>(dr["fidMemo"], null);

                        if (!string.IsNullOrEmpty(fidMemo))
                            dr["fidMemo"] = "附件" + fidMemo;
                    }
                    bindGridData(result);
                }
                return;
            }
            // With no query rows, the grid is bound to null so that earlier results are cleared.
            MyLibrary.JavaScriptExt.Alert("無資料可匯出。");
            bindGridData(null);

        }
        /// <summary>
        /// Every column is created with the DataTable default type of string, so amounts are stored
        /// as text; ColorVal marks heading rows with a level code.
        /// </summary>
        DataTable createExportDT()
        {
            string[] cols = new string[] {
                "SubCatName",
                "補捐獎助計畫名稱",
                "列支科目名稱",
                "已撥數",
                "未撥數",
                "合計",
                "計畫執行情形Y",
                "計畫執行情形N",
                "是否納入受補助單位預算Y",
                "是否納入受補助單位預算N",
                "計畫未完成原因",
                "計畫完成結餘款_金額",
                "收回繳庫日期",
                "是否派員就地抽查Y",
                "是否派員就地抽查N",
                "備註",
                "是否派員就地抽查檔案上傳附件代碼",
                "ColorVal"};
            DataTable dt = new DataTable();
            foreach (string col in cols)
                dt.Columns.Add(col);
            return dt;
        }

        DataTable getReport_Data(int tsbYear, string startDate, string endDate, string passFlag, string PrePayCash)
        {

            tsbReport02 dao = new tsbReport02();
            
            DataTable dt = dao.SelectData(SearchValue, tsbYear, startDate, endDate, passFlag, PrePayCash);

            return dt;
        }

        /// <summary>
        /// Writes the export rows level by level, grouping on SubCatCode prefixes of 2, 4, 6 and 8
        /// characters. For each group it writes a heading row that sums the amounts, then detail
        /// rows and a "小計" row for each recipient unit. Every row needs a SubCatCode of at least
        /// two characters, and any code that differs from its parent prefix needs at least the next
        /// prefix length; otherwise Substring throws.
        /// </summary>
        DataTable getExportReport(DataTable data)
        {
            DataTable export = createExportDT();

            // Writes one export row per source row, copying the values as text; it also records
            // the row's attachment key and builds the two remark cells through getRemarksString.
            Action<string, IEnumerable<DataRow>> appendingSummary = (colorVal, items) =>
                {
                    foreach (DataRow item in items)
                    {
                        DataRow exportRow = export.NewRow();
                        exportRow["SubCatName"] = item["受補捐獎助單位名稱"].ToString();
                        exportRow["補捐獎助計畫名稱"] = item["補捐獎助計畫名稱"].ToString();

                        exportRow["列支科目名稱"] = item["列支科目名稱"].ToString();
                        exportRow["已撥數"] = item["已撥數"].ToString();
                        exportRow["未撥數"] = item["未撥數"].ToString();
                        exportRow["合計"] = item["合計"].ToString();
                        exportRow["計畫執行情形Y"] = item["計畫執行情形Y"].ToString();
                        exportRow["計畫執行情形N"] = item["計畫執行情形N"].ToString();

                        exportRow["是否納入受補助單位預算Y"] = item["是否納入受補助單位預算Y"].ToString();
                        exportRow["是否納入受補助單位預算N"] = item["是否納入受補助單位預算N"].ToString();
                        exportRow["計畫完成結餘款_金額"] = item["計畫完成結餘款_金額"].ToString();
                        exportRow["收回繳庫日期"] = item["收回繳庫日期"].ToString();

                        exportRow["是否派員就地抽查檔案上傳附件代碼"] = item["是否派員就地抽查檔案上傳附件代碼"].ToString();
                        _fimPKList.Add(item["是否派員就地抽查檔案上傳附件代碼"].ToString());
                        exportRow["計畫未完成原因"] = getRemarksString(item, new string[] { "計畫未完成原因" });  
                        exportRow["備註"] = getRemarksString(item, _remarkCol);    

                        if (!string.IsNullOrEmpty(colorVal))
                            exportRow["ColorVal"] = colorVal;

                        export.Rows.Add(exportRow);
                    }
                };
            // Writes a labelled summary row. When items is null or empty, only the label and
            // colour are set; otherwise the four amount columns are summed through
            // DBConver.ToDecimal.
            Action<string, string, IEnumerable<DataRow>> appendingSummaryRow = (key, colorVal, items) =>         
                {
                    DataRow exportRow = export.NewRow();
                    exportRow["SubCatName"] = key;
                    if (items != null && 0 < items.Count())
                    {
                        exportRow["已撥數"] = items.Sum(m => DBConver.ToDecimal(m["已撥數"])).ToString();
                        exportRow["未撥數"] = items.Sum(m => DBConver.ToDecimal(m["未撥數"])).ToString();
                        exportRow["合計"] = items.Sum(m => DBConver.ToDecimal(m["合計"])).ToString();
                        
                        
                        
                        exportRow["計畫完成結餘款_金額"] = items.Sum(m => DBConver.ToDecimal(m["計畫完成結餘款_金額"])).ToString();
                    }


                    if (!string.IsNullOrEmpty(colorVal))
                        exportRow["ColorVal"] = colorVal;
                    export.Rows.Add(exportRow);
                };

            // Top-level groups use the first two characters of SubCatCode; for example, "0102" and
            // "01" both fall under "01".
            var sn = from m in data.AsEnumerable()
                     group m by new { SubCatCode = (ShareFunc.DBConvert.ToConvert<string>(m["SubCatCode"], null).Substring(0, 2)) } into x
                     select x;




            foreach (var item in sn)
            {
                // 一級
                var l1 = item
                    .Where(m => ShareFunc.DBConvert.ToConvert<string>(m["SubCatCode"], null).StartsWith(item.Key.SubCatCode))
                    .ToList();
                // The heading takes its name from the first row of the group and sums every row in
                // it, because every row of the group starts with its two-character key.
                appendingSummaryRow(ShareFunc.DBConvert.ToConvert<string>(l1[0]["SubCatName"], ""), "15", l1);


                // Detail and subtotal rows are written only when the group's first row has a plan
                // name; that row then decides for the whole group.
                if (!string.IsNullOrEmpty(ShareFunc.DBConvert.ToConvert<string>(l1[0]["補捐獎助計畫名稱"], null)))
                {
                    var ql3 = l1.GroupBy(m => ShareFunc.DBConvert.ToConvert<string>(m["受補捐獎助單位名稱"], null));
                    foreach (var detail in ql3)
                    {
                        appendingSummary("", detail);
                        appendingSummaryRow("小計", "", detail);

                    }
                }

                //二級
                var l2 = item
                    .Where(m => ShareFunc.DBConvert.ToConvert<string>(m["SubCatCode"], null) != item.Key.SubCatCode)
                    .GroupBy(m => new { SubCatCode = (ShareFunc.DBConvert.ToConvert<string>(m["SubCatCode"], null).Substring(0, 4)) });

                foreach (var subItem2 in l2)
                {

                    var l3 = subItem2
                        .Where(m => ShareFunc.DBConvert.ToConvert<string>(m["SubCatCode"], "").StartsWith(subItem2.Key.SubCatCode))
                        .ToList();

                    // Second-level headings carry level code "36"; the detail logic is the same as
                    // at the first level.
                    appendingSummaryRow(ShareFunc.DBConvert.ToConvert<string>(l3[0]["SubCatName"], null), "36", l3);

                    if (!string.IsNullOrEmpty(ShareFunc.DBConvert.ToConvert<string>(l3[0]["補捐獎助計畫名稱"], null)))
                    {
                        var ql3 = l3.GroupBy(m => ShareFunc.DBConvert.ToConvert<string>(m["受補捐獎助單位名稱"], null));
                        foreach (var detail in ql3)
                        {
                            appendingSummary("", detail);
                            appendingSummaryRow("小計", "", detail);

                        }
                    }

                    // Third-level grouping uses six-character prefixes, after dropping rows whose
                    // code equals the four-character key.
                    var l4 = subItem2
                        .Where(m => ShareFunc.DBConvert.ToConvert<string>(m["SubCatCode"], null) != subItem2.Key.SubCatCode)
                        .GroupBy(m => new { SubCatCode = (ShareFunc.DBConvert.ToConvert<string>(m["SubCatCode"], null).Substring(0, 6)) });


                    foreach (var subItem3 in l4)
                    {

                        var l5 = subItem3
                            .Where(m => ShareFunc.DBConvert.ToConvert<string>(m["SubCatCode"], "").StartsWith(subItem3.Key.SubCatCode))
                            .ToList();

                        appendingSummaryRow(ShareFunc.DBConvert.ToConvert<string>(l5[0]["SubCatName"], null), "40", l5);


                        if (!string.IsNullOrEmpty(ShareFunc.DBConvert.ToConvert<string>(l5[0]["補捐獎助計畫名稱"], null)))
                        {
                            var ql5 = l5.GroupBy(m => ShareFunc.DBConvert.ToConvert<string>(m["受補捐獎助單位名稱"], null));
                            foreach (var detail in ql5)
                            {
                                appendingSummary("", detail);
                                appendingSummaryRow("小計", "", detail);

                            }
                        }

                        // The last level groups by the eight-character prefix together with the
                        // category name and the unit name, so one prefix with two unit names gives
                        // two headings.
                        var l6 = subItem3
                                .Where(m => ShareFunc.DBConvert.ToConvert<string>(m["SubCatCode"], null) != subItem3.Key.SubCatCode)
                        .GroupBy(m => new
                        {
                            SubCat8 = ShareFunc.DBConvert.ToConvert<string>(m["SubCatCode"], null).Substring(0, 8),
                            subCatName = ShareFunc.DBConvert.ToConvert<string>(m["SubCatName"], null),
                            unitName = ShareFunc.DBConvert.ToConvert<string>(m["受補捐獎助單位名稱"], null)
                        });
                        foreach (var _item in l6)
                        {
                            var lastO = _item.First();
                            // When the first row has no plan name, only the heading row is
                            // written; otherwise the heading, the detail rows and a subtotal
                            // follow.
                            if (ShareFunc.DBConvert.ToConvert<string>(lastO["補捐獎助計畫名稱"], null) == null)
                                appendingSummaryRow(_item.Key.subCatName, "", _item);
                            else
                            {
                                appendingSummaryRow(_item.Key.subCatName, "", _item);
                                appendingSummary("", _item);
                                appendingSummaryRow("小計", "", _item);
                            }

                        }
                    }
                }

            }
            // The year-total row receives null items, so it carries only its label and no amounts;
            // the grand total below sums every query row.
            appendingSummaryRow($"{DefYear}年度總計", "15", null);
            appendingSummaryRow("總計", "15", data.AsEnumerable());
            return export;
        }

        DataTable getGridData()
        {

            // The file query runs only when detail rows supplied attachment keys; otherwise an
            // empty table is bound.
            if (0 < _fimPKList.Count)
            {
                tsbReport02 dao = new tsbReport02();
                // The two string fragments are passed to SelectShowFileData as path and query
                // pieces for building file links.
                var result = dao.SelectShowFileData(_fimPKList, "../../FUMS/Kernel/filex/?v=","&s=R&k=");
                return result;
            }
            return new DataTable();
        }

        public void bindGridData(DataTable dt)
        {
            GridView1.DataSource = dt;
            GridView1.DataBind();
        }

        /// <summary>
        /// Exports a one-row cover sheet whose date range always spans 1 January to 31 December of
        /// DefYear, whatever dates were entered.
        /// </summary>
        protected void btnCover_Click(object sender, EventArgs e)
        {
            SearchValue.Clear();
            DataFunc.SetSearchValue(SearchValue, pnlSearch, DefYear.ToString());
            var report_Data = new DataTable();
            report_Data.Columns.Add("DataYear");
            report_Data.Columns.Add("DataDate");
            report_Data.Columns.Add("ReportName");
            DataRow dr = report_Data.NewRow();
            dr["DataYear"] = DefYear.ToString() + "年度";
            dr["DataDate"] = "〈"+ DefYear.ToString() + "年01月01日至" + DefYear.ToString() + "年12月31日〉";
            dr["ReportName"] = "補、捐(獎)助其他政府機關或團體私人經費報告表";
            report_Data.Rows.Add(dr);
            ExcelHelper.ShowExcelObj.ShowExcel(report_Data, "Cover.xls", null, true, null, true, null, 1, 0, "1", null, null);

        }

        #endregion

        #region memo function

        /// <summary>
        /// Joins the distinct non-empty values of the given columns with "、"; for example, "A" and
        /// "A" give "A", and "A" and "B" give "A、B". Each value is also added once to _memoList.
        /// With an empty column array, as _remarkCol is, the result is "".
        /// </summary>
        string getRemarksString(DataRow dr, string[] remarkCol)
        {
            var memoList = new List<string>();
            foreach (var col in remarkCol)
            {
                var pkMemo = dr[col].ToString();
                if (!string.IsNullOrEmpty(pkMemo) &&
                    memoList.Count(m => m.Equals(pkMemo)) == 0)
                    memoList.Add(pkMemo);
            }
            if (0 < memoList.Count)
            {
                foreach (string memo in memoList)
                    if (_memoList.Count(m => m.Equals(memo)) == 0)
                        _memoList.Add(memo);

                return string.Join("、", memoList);
            }
            return "";
        }

        /// <summary>
        /// Numbers the notes by row position: rows named "X" and "#Y" give "註1：X" and "註2：Y", each
        /// followed by a newline. A row with an empty name is skipped but still uses up its number.
        /// Adding a tsbAliasNo that is already in _remarkMapping throws.
        /// </summary>
        string getFootMemo(short tsbYear)
        {
            string resultStr = "";
            var dt = new tsbReport02().SelectMemoData(_memoList, tsbYear);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                var memoContent = dt.Rows[i].Field<string>("tsbMemoName");
                var memoValue = dt.Rows[i].Field<string>("tsbAliasNo");
                if (string.IsNullOrEmpty(memoContent)) continue;

                if (memoContent[0] == '#')
                    memoContent = memoContent.Substring(1);

                var idxNum = "註" + (1 + i);
                resultStr += string.Format(@"{0}：{1}{2}", idxNum, memoContent, System.Environment.NewLine);
                _remarkMapping.Add(memoValue, idxNum);
            }
            return resultStr;
        }

        /// <summary>
        /// Splits each remark cell on "、" and replaces every part that matches an alias with its
        /// "註n" label, dropping parts that have no label. For example, "A、B" with only A mapped to
        /// 註1 becomes "註1". Remark text therefore has to equal tsbAliasNo to keep a note.
        /// </summary>
        void mappingMemo(DataTable dataDt)
        {
            Func<string, string> convertMemoStr = (remark) =>
                {
                    var result = "";
                    if (!string.IsNullOrEmpty(remark))
                    {
                        var result1 = new List<string>();
                        var k1 = remark.Split(new string[] { "、" }, StringSplitOptions.None);
                        foreach (var item in k1)
                        {
                            if (_remarkMapping.ContainsKey(item))
                                result1.Add(_remarkMapping[item]);
                        }
                        result = string.Join("、", result1);
                    }
                    return result;
                };
            foreach (DataRow dr in dataDt.Rows)
            {
                dr["備註"] = convertMemoStr(dr["備註"].ToString());
                dr["計畫未完成原因"] = convertMemoStr(dr["計畫未完成原因"].ToString());
            }
        }
        #endregion
    }
}
