/*
 * Builds an Excel export of subsidy budget and execution figures per plan and per county, for the
 * year up to a chosen month. Page_Load fills the month list on first load only. btnExport_Click
 * queries the data and reshapes it through Export_Report_Data. It then adds title and period cells
 * to the first row and sends the table as an .xls file, or shows an alert when the query returns
 * no rows. Export_Report_Data collects consecutive rows of one plan item into a county-keyed
 * dictionary, then writes a fixed block of rows per plan using the county list from Get_CityName.
 */
using Core.BaseForm;
using DB.tsbReports.DAT;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MyLibrary;
using ToolsFun;
using ExcelHelper;

namespace UI.tsbReports.Web.FrmtsbReport03
{
    public partial class Default : basePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {


            // Binding only on the first request keeps the user's month selection intact when the
            // export button posts back.
            if (!IsPostBack)
            {
                ShareFunc.BindDataFunc.BindMonthDDL(this.ddlMonthType);

            }
        }

        protected void btnExport_Click(object sender, EventArgs e)
        {
            int monthtype = DBConver.ToInt(ddlMonthType.SelectedItem.Value);

            tsbReport03 AccessDB = new tsbReport03();
            DataTable dt = AccessDB.SelectData(DefYear, 1, monthtype);


            // With at least one input row, Export_Report_Data returns at least one 23-row block,
            // so Rows[0] below always exists.
            if (dt.Rows.Count > 0)
            {
                string fileName = "tsbReport03";
                DataTable FrontendDataTable = Export_Report_Data(dt);
                //增加表頭及區間欄位
                DataColumn col1 = new DataColumn();
                col1.ColumnName = "區間";
                DataColumn col2 = new DataColumn();
                col2.ColumnName = "表頭";
                // The two extra columns are filled only on the first row; every other row leaves
                // them empty.
                FrontendDataTable.Columns.Add(col1);
                FrontendDataTable.Columns.Add(col2);
                // The month is zero-padded to two digits, so month 3 produces "01至03月".
                FrontendDataTable.Rows[0]["區間"] = "補助計畫預算分配與執行一覽表[法定預算]      " + DefYear.ToString() + "年01至" + monthtype.ToString().PadLeft(2, '0') + "月";
                FrontendDataTable.Rows[0]["表頭"] = "示範機構" + DefYear.ToString() + "年度對地方政府補助案";

                // The cookie carries the same value as the hidden hdfDownloadToken field and is
                // added before the file is written to the response.
                Response.AppendCookie(new HttpCookie("hdfDownloadToken", hdfDownloadToken.Value));


                ExcelHelper.ShowExcelObj.ShowExcel(FrontendDataTable, fileName + ".xls", null, true, null, true, null, 1, 0, "1", null, null);

            }
            else
            {
                JavaScriptExt.Alert("無資料可匯出。");
            }
        }

        /// <summary>
        /// 匯出報表資料轉表格資料
        /// </summary>
        /// <returns></returns>
        private DataTable Export_Report_Data(DataTable Data)
        {
            DataTable dt = new DataTable();


            // 根據matrix上的職堂別欄位數量，實際增加欄位
            List<string> matrix = new List<string>() { "計畫名稱", "經常門", "資本門", "經資門總計", "受補助縣市", "預算數經常門", "預算數資本門", "預算數經資門總計", "累計執行數", "受補助縣市累計執行數", "合計" };

            for (int a = 0; a <= matrix.Count - 1; a++)
            {
                DataColumn col1 = new DataColumn();
                col1.ColumnName = matrix[a];
                dt.Columns.Add(col1);
            }
            //將根據matrix轉換完的datatable填入資料
            string sumplanItem;
            double cMoney = 0;
            double sMoney = 0;
            double tsum = 0;
            double csum = 0;
            // Maps each county name to [current budget, capital budget, budget total, cumulative
            // execution] for the plan item being read. It is flushed into output rows when the
            // plan item changes, and once more after the loop.
            Dictionary<string, List<double>> sumCity;
            sumplanItem = "";
            sumCity = new Dictionary<string, List<double>>();
            for (int a = 0; a <= Data.Rows.Count - 1; a++)
            {
                // Rows are grouped only while 計畫項目 matches the previous row, so input must arrive
                // ordered by plan; a plan that reappears after another one gets a second block.
                if (a != 0 && sumplanItem != Data.Rows[a]["計畫項目"].ToString())
                {

                    cMoney = 0;
                    sMoney = 0;
                    tsum = 0;
                    csum = 0;
                    // Every plan block gets one row for each county in Get_CityName order,
                    // including counties absent from the data; those keep empty strings.
                    for (int b = 0; b <= Get_CityName().Count - 1; b++)
                    {
                        DataRow r = dt.NewRow();
                        r["計畫名稱"] = sumplanItem;
                        r["經常門"] = "";
                        r["資本門"] = "";
                        r["經資門總計"] = "";
                        r["受補助縣市"] = Get_CityName()[b];
                        r["預算數經常門"] = "";
                        r["預算數資本門"] = "";
                        r["預算數經資門總計"] = "";
                        r["累計執行數"] = "";
                        r["受補助縣市累計執行數"] = "";



                        // Counties in sumCity that are not in the fixed list never match, so their
                        // amounts appear nowhere and are left out of the totals.
                        foreach (KeyValuePair<string, List<double>> obj in sumCity)
                        {

                            if (Get_CityName()[b] == obj.Key)
                            {
                                r["預算數經常門"] = obj.Value[0];
                                r["預算數資本門"] = obj.Value[1];
                                r["預算數經資門總計"] = obj.Value[2];
                                r["累計執行數"] = obj.Value[3];

                                cMoney += obj.Value[0];
                                sMoney += obj.Value[1];
                                tsum += obj.Value[2];
                                csum += obj.Value[3];
                            }



                        }
                        dt.Rows.Add(r);
                    }
                    // The total row puts the label 合計 in the budget-total column and the summed
                    // cumulative execution in the next column; all other cells stay empty.
                    DataRow r2 = dt.NewRow();
                    r2["預算數經資門總計"] = "合計";
                    r2["累計執行數"] = csum;
                    dt.Rows.Add(r2);

                    // Count - 23 is the first county row of the block just written (22 county rows
                    // plus the total row). After the first block Count is 23, so row 0 receives
                    // the plan's budget totals; after the second block it is row 23.
                    if (dt.Rows.Count > 22)
                    {
                        dt.Rows[dt.Rows.Count - 23]["經常門"] = cMoney;
                        dt.Rows[dt.Rows.Count - 23]["資本門"] = sMoney;
                        dt.Rows[dt.Rows.Count - 23]["經資門總計"] = tsum;
                    }

                    // The current row already belongs to the next plan, so after the flush it
                    // seeds the emptied dictionary.
                    sumCity.Clear();
                    List<double> tlist = new List<double>();
                    tlist.Add(StrFun.atof(Data.Rows[a]["經常門預算"].ToString()));
                    tlist.Add(StrFun.atof(Data.Rows[a]["資本門預算"].ToString()));
                    tlist.Add(StrFun.atof(Data.Rows[a]["經資門預算合計"].ToString()));
                    tlist.Add(StrFun.atof(Data.Rows[a]["截至本月累計執行數"].ToString()));
                    // Dictionary.Add throws if the same 縣市別 appears twice within one plan group,
                    // which stops the export.
                    sumCity.Add(Data.Rows[a]["縣市別"].ToString(), tlist);

                }
                else
                {
                    List<double> tlist = new List<double>();
                    tlist.Add(StrFun.atof(Data.Rows[a]["經常門預算"].ToString()));
                    tlist.Add(StrFun.atof(Data.Rows[a]["資本門預算"].ToString()));
                    tlist.Add(StrFun.atof(Data.Rows[a]["經資門預算合計"].ToString()));
                    tlist.Add(StrFun.atof(Data.Rows[a]["截至本月累計執行數"].ToString()));
                    sumCity.Add(Data.Rows[a]["縣市別"].ToString(), tlist);

                }

                // Remembers this row's plan so the next iteration can detect a change.
                sumplanItem = Data.Rows[a]["計畫項目"].ToString();
            }

            cMoney = 0;
            sMoney = 0;
            tsum = 0;
            csum = 0;
            // Flushes the last plan group, which the loop never writes because no later row
            // changes the plan item. sumCity is empty only when Data has no rows, and then an
            // empty table is returned.
            if (sumCity.Count > 0)
            {
                foreach (string cname in Get_CityName())
                {
                    DataRow r = dt.NewRow();
                    r["計畫名稱"] = sumplanItem;
                    r["經常門"] = "";
                    r["資本門"] = "";
                    r["經資門總計"] = "";
                    r["受補助縣市"] = cname;
                    r["預算數經常門"] = "";
                    r["預算數資本門"] = "";
                    r["預算數經資門總計"] = "";
                    r["累計執行數"] = "";
                    r["受補助縣市累計執行數"] = "";



                    foreach (KeyValuePair<string, List<double>> obj in sumCity)
                    {

                        if (cname == obj.Key)
                        {
                            r["預算數經常門"] = obj.Value[0];
                            r["預算數資本門"] = obj.Value[1];
                            r["預算數經資門總計"] = obj.Value[2];
                            r["累計執行數"] = obj.Value[3];

                            cMoney += obj.Value[0];
                            sMoney += obj.Value[1];
                            tsum += obj.Value[2];
                            csum += obj.Value[3];
                        }



                    }
                    dt.Rows.Add(r);
                }
                DataRow r2 = dt.NewRow();
                r2["預算數經資門總計"] = "合計";
                r2["累計執行數"] = csum;
                dt.Rows.Add(r2);

                if (dt.Rows.Count > 22)
                {
                    dt.Rows[dt.Rows.Count - 23]["經常門"] = cMoney;
                    dt.Rows[dt.Rows.Count - 23]["資本門"] = sMoney;
                    dt.Rows[dt.Rows.Count - 23]["經資門總計"] = tsum;
                }
            }

            return dt;



        }

        /// <summary>
        /// 取得縣市清單
        /// </summary>
        /// <returns></returns>
        private List<string> Get_CityName()
        {
            // A new list is built on each call. Its order sets the county row order in every
            // block, and its count of 22 is what the Count - 23 offset depends on.
            List<string> li = new List<string>() { "宜蘭縣", "新竹縣", "苗栗縣", "彰化縣", "南投縣", "雲林縣", "嘉義縣", "屏東縣", "臺東縣", "花蓮縣", "澎湖縣", "基隆市", "新竹市", "嘉義市", "新北市", "臺北市", "桃園市", "臺中市", "臺南市", "高雄市", "金門縣", "連江縣" };
            return li;
        }

    }
}
