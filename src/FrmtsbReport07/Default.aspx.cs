/*
 * Builds a search panel of plan-code, month-range, city and payee-role drop-down lists, and
 * exports the matching report rows as an .xls file. Page_Load and Page_PreRender fill the lists
 * from the injected services and Session["default_Year"]. PreRender then either pushes
 * base.SearchValue back into the panel or captures the panel into it, and ReLoad writes the
 * session year under the tsbYear key. btnExport_Click checks the month range and rebuilds
 * SearchValue from the panel. It then queries tsbReport07 with base.DefYear and the months,
 * reshapes the result into five text columns with a period label on the first row, and hands the
 * table to ShowExcelObj.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MyLibrary;
using DB.tsbReports.DAT;
using Core.BaseForm;
using ExcelHelper;
using System.Data.SqlClient;
using ToolsFun;

using codDepartNameT.Interface.Service;
using codDepartNameT.Domain.DTOs;

using tsbCityT.Interface.Service;
using tsbCityT.Domain.DTOs;

using tsbPayeeRoleT.Interface.Service;
using tsbPayeeRoleT.Domain.DTOs;

using Unity;
using codPlanCodeT.Interface.Service;
using codPlanCodeT.Domain.DTOs;

namespace UI.tsbReports.Web.FrmtsbReport07
{
    public partial class Default : basePage
    {
        /// <summary>
        /// Filled by Unity property injection, as the [Dependency] attribute marks;
        /// BindControlsData reads every plan code from it and keeps those of the session year.
        /// </summary>
        [Dependency]
        public IcodPlanCodeService _codePlanCodeService { get; set; }
        
        [Dependency]
        public ItsbCityService _tsbCityService { get; set; }

        [Dependency]
        public ItsbPayeeRoleService _tsbPayeeRoleService { get; set; }

        /// <summary>
        /// In the page life cycle this runs after postback handlers such as btnExport_Click, so it
        /// sees the SearchValue that the handler rebuilt.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {            
            // Rebinding clears every list and its selection, so the panel values can only be
            // restored from SearchValue after this call.
            BindControlsData();
            // A postback, or a query string containing selectedIndex, restores the stored search;
            // a plain first visit instead records what the freshly bound panel holds.
            if (IsPostBack || (Request.Url.Query.IndexOf("selectedIndex") > -1))
            {
                BindSearchData();
            }
            else
            {
                base.SearchValue = GetSearchData();
            }
            ReLoad();
        }

        private void BindSearchData()
        {
            WebControlExt.SetControlsValue(pnlSearch, base.SearchValue);
        }

        /// <summary>
        /// On a first request the lists are bound here and bound again in Page_PreRender.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                BindControlsData();
            }
        }

        /// <summary>
        /// Adds or overwrites tsbYear so the key exists once. Session["default_Year"] must be set,
        /// because calling ToString on a missing session value throws NullReferenceException.
        /// </summary>
        public void ReLoad(bool isResetIndex = false)
        {
            if (base.SearchValue.ContainsKey("tsbYear"))
            {
                base.SearchValue["tsbYear"] = Session["default_Year"].ToString();
            }
            else
            {
                base.SearchValue.Add("tsbYear", Session["default_Year"].ToString());
            }
        }

        /// <summary>
        /// Returns a new dictionary on each call, so assigning it to SearchValue drops entries
        /// added earlier, such as tsbYear from ReLoad.
        /// </summary>
        public Dictionary<string, string> GetSearchData()
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            WebControlExt.GetControlsValue(pnlSearch, dic);
            return dic;
        }

        /// <summary>
        /// Rebuilds the four filter lists from scratch; the plan, city and payee-role lists each
        /// start with a "....." item whose value is the empty string.
        /// </summary>
        private void BindControlsData()
        {
            this.ddltsbPlanCode.Items.Clear();
            this.ddltsbPlanCode.Enabled = true;
            int? tmpSelectYear = StrFun.atoi(Session["default_Year"]);
            var planCodeList = _codePlanCodeService.SelectAllData().Where(x => x.codCodeVer == tmpSelectYear);

            ddltsbPlanCode.Items.Add(new ListItem(".....", ""));
            foreach (codPlanCodeDTO item in planCodeList)
            {
                // Rewrites plnPlanName on the returned DTO itself; for example, code A1 with name
                // Plan becomes "[A1] Plan", and this text is the item's text while the bare code
                // is its value.
                item.plnPlanName = "[" + item.plnPlanCode + "] " + item.plnPlanName;
                ListItem ddlitem = new ListItem(item.plnPlanName, item.plnPlanCode);
                // Level-2 plans get a leading full-width space so they appear indented in the
                // list.
                if (item.plnLevel == 2)
                    ddlitem.Text = "　" + ddlitem.Text;
                ddltsbPlanCode.Items.Add(ddlitem);
            }

            this.ddlStartMonth.Items.Clear();
            this.ddlEndMonth.Items.Clear();
            // Each month list holds 1 to 12 with equal text and value; separate ListItem objects
            // keep the two lists from sharing one item's Selected state.
            for (int i = 1; i <= 12; i++)
            {
                ListItem item = new ListItem(i.ToString(), i.ToString());
                this.ddlStartMonth.Items.Add(item);

                ListItem item2 = new ListItem(i.ToString(), i.ToString());
                this.ddlEndMonth.Items.Add(item2);
            }
            
            // The city name is both text and value, so the search carries the name rather than a
            // key.
            this.ddltsbCityName.Items.Clear();
            var listTsbCityData = this._tsbCityService.SelectAllData();
            ddltsbCityName.Items.Add(new ListItem(".....", ""));
            foreach (var item in listTsbCityData)
            {
                ListItem ddlitem = new ListItem(
                        item.tsbCityName,
                        item.tsbCityName
                    );
                ddltsbCityName.Items.Add(ddlitem);
            }

            // Text is number, dot, name (role 2 named X shows "2.X"), while the value is the role
            // number alone.
            this.ddltsbPayeeRoleType.Items.Clear();
            IEnumerable<tsbPayeeRoleDTO> list = _tsbPayeeRoleService.SelectAllData();
            ddltsbPayeeRoleType.Items.Add(new ListItem(".....", ""));
            foreach (tsbPayeeRoleDTO item in list)
            {
                ListItem ddlitem = new ListItem(
                        item.tsbPayeeRoleNo + "." + item.tsbPayeeRoleName,
                        item.tsbPayeeRoleNo
                    );
                ddltsbPayeeRoleType.Items.Add(ddlitem);
            }

        }

        protected void btnExport_Click(object sender, EventArgs e)
        {
            int start_month = StrFun.atoi(this.ddlStartMonth.SelectedItem.Value);
            int end_month = StrFun.atoi(this.ddlEndMonth.SelectedItem.Value);

            // Equal months pass and give a one-month range; a reversed range only shows a message
            // and runs no query.
            if (start_month > end_month)
            {
                WebMsgFun.Show("起始月不可大於迄末月");
            }
            else
            {
                base.SearchValue = GetSearchData();

                DataTable resultDt = GetReport_Data(base.DefYear,start_month, end_month);

                // An empty result skips the export, which also guarantees that Rows[0] exists for
                // the period label.
                if (resultDt.Rows.Count > 0)
                {
                    string FileName = "tsbReport07";
                    System.Data.DataTable Data = Export_Report_Data(resultDt);

                    // An untyped DataColumn holds strings; only the first row gets a label, and
                    // the other rows keep DBNull in this column.
                    DataColumn dc = new DataColumn();
                    dc.ColumnName = "區間";
                    Data.Columns.Add(dc);
                    // For DefYear 113 with months 1 to 3, this writes "113年度 1/1~3/31".
                    Data.Rows[0]["區間"] = base.DefYear.ToString() + "年度 " + Get_Date_Data(base.DefYear, start_month, end_month);

                    // Adds a response cookie named hdfDownloadToken that carries the hidden
                    // field's value, before ShowExcel is called.
                    Response.AppendCookie(new HttpCookie("hdfDownloadToken", hdfDownloadToken.Value));
                    ExcelHelper.ShowExcelObj.ShowExcel(Data, FileName+".xls");
                }
                else
                {
                    JavaScriptExt.Alert("無資料可匯出。");
                }
            }

        }

        /// <summary>
        /// Builds "start/1~end/lastday". The last day depends on the end month alone, and an end
        /// month outside 1 to 12 leaves the day empty, as in "1/1~13/".
        /// </summary>
        private string Get_Date_Data(int year, int start_month, int end_month)
        {
            string result = "";
            string end_date = "";

            if (end_month == 1 || end_month == 3 || end_month == 5 || end_month == 7 || end_month == 8 || end_month == 10 || end_month == 12) { end_date = "31"; }
            if (end_month == 4 || end_month == 6 || end_month == 9 || end_month == 11) { end_date = "30"; }
            if (end_month == 2)
            {
                // Adding 1911 puts the year on the DateTime scale, and only divisibility by 4 is
                // tested: year 113 gives 2024 and ends February on 29, while 112 gives 2023 and
                // ends it on 28.
                if ((year + 1911) % 4 == 0)
                {
                    end_date = "29";//2月有29天
                }
                else
                {
                    end_date = "28";//2月有28天
                }
            }

            result = start_month + "/1~" + end_month + "/" + end_date;
            return result;
        }

        /// <summary>
        /// Creates a fresh tsbReport07 object on each call and passes it SearchValue together with
        /// the year and month bounds.
        /// </summary>
        private DataTable GetReport_Data(int tsbYear, int startMonth, int endMonth)
        {
            DataTable result;
            tsbReport07 report07DAT = new DB.tsbReports.DAT.tsbReport07();
            result = report07DAT.SelectData(base.SearchValue,tsbYear,startMonth,endMonth);

            return result;
        }

        /// <summary>
        /// Copies five named columns of each row into a new string table in the same row order;
        /// DBNull becomes "", and a source missing any of these names throws ArgumentException.
        /// </summary>
        private DataTable Export_Report_Data(DataTable Data)
        {
            DataTable dt = new DataTable();
            List<string> col = new List<string>() { "科目分支", "受補助單位", "摘要", "核定數", "執行數" };
            for (int i = 0; i <= col.Count - 1; i++)
            {
                DataColumn reportCol = new DataColumn();
                reportCol.ColumnName = col[i];
                dt.Columns.Add(reportCol);
            }

            DataRow dr;
            for (int i = 0; i <= Data.Rows.Count - 1; i++)
            {
                dr = dt.NewRow();
 
                dr["科目分支"] = Data.Rows[i]["科目分支"].ToString(); //科目分支
                dr["受補助單位"] = Data.Rows[i]["受補助單位"].ToString();   //受補助單位
                dr["摘要"] = Data.Rows[i]["摘要"].ToString();   //摘要
                dr["核定數"] = Data.Rows[i]["核定數"].ToString();   //核定數
                dr["執行數"] = Data.Rows[i]["執行數"].ToString();   //執行數

                dt.Rows.Add(dr);
            }

            return dt;
        }
      
	}
}
