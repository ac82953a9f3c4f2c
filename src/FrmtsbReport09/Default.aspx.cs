/*
 * Exports a year-to-date payout list for base.DefYear as an .xls file. On the first request
 * Page_PreRender pre-fills the end-date box. btnExport_Click rebuilds SearchValue from pnlSearch
 * and the year, then queries tsbReport09. It maps each row to five text columns, with type codes
 * from GetTypeCode, labels the first row with the period ending on the chosen date, and passes the
 * table to ShowExcelObj.
 */
using System;
using System.Collections.Generic;
using System.Data;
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
using UI.tsbReports.Web;
using UI.tsbReports.Web.ViewModels.FrmtsbReport;

namespace UI.tsbReports.Web.FrmtsbReport09
{
    public partial class Default : basePage
    {
        protected void Page_PreRender(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // If today's year equals DefYear + 1911, the box shows today in ROC form;
                // otherwise it shows the last day of DefYear, for example "112/12/31".
                this.txtDateE.Text = DateTime.Now.Year == this.DefYear + 1911 ? DBConver.ToRocDate(DateTime.Now) : (this.DefYear.ToString() + "/12/31");
            }

        }

        protected void btnExport_Click(object sender, EventArgs e)
        {
            // Clearing first removes entries left from earlier use before SetSearchValue refills
            // the search from the panel and the year.
            this.SearchValue.Clear();
            ShareFunc.DataFunc.SetSearchValue(this.SearchValue, this.pnlSearch, this.DefYear.ToString());

            // Today is the fallback when the box is empty or DBConver.ToDate returns null.
            DateTime endDate = DateTime.Now.Date;
            
            if (!string.IsNullOrEmpty(this.txtDateE.Text))
                endDate = DBConver.ToDate(this.txtDateE.Text) ?? endDate;

            DataTable resultDt = GetReport_Data(this.DefYear);

            if (resultDt.Rows.Count > 0)
            {
                string FileName = "tsbReport09";
                System.Data.DataTable Data = Export_Report_Data(resultDt);

                DataColumn dc = new DataColumn();
                dc.ColumnName = "區間";
                Data.Columns.Add(dc);
                // An end date of 2024-05-20 gives "民國  113  年  1  月  1  日至  5  月  20  日"; the
                // period always starts on 1 January.
                Data.Rows[0]["區間"] = string.Format("民國  {0}  年  1  月  1  日至  {1}  月  {2}  日", endDate.Year - 1911, endDate.Month, endDate.Day);

                Response.AppendCookie(new HttpCookie("hdfDownloadToken", hdfDownloadToken.Value));
                ExcelHelper.ShowExcelObj.ShowExcel(Data, FileName+".xls");
            }
            else
            {
                JavaScriptExt.Alert("無資料可匯出。");
            }            
        }

        private DataTable GetReport_Data(int tsbYear)
        {
            DataTable result;
            tsbReport09 report09DAT = new DB.tsbReports.DAT.tsbReport09();
            result = report09DAT.SelectData(base.SearchValue, tsbYear);

            return result;
        }

        private DataTable Export_Report_Data(DataTable Data)
        {
            DataTable dt = new DataTable();
            List<string> col = new List<string>() { "類別", "計畫名稱", "受款人名稱", "原始憑證名稱", "累計核撥金額" };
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

                string type = this.GetTypeCode(Data.Rows[i]["類別"].ToString());
                dr["類別"] = type; 

                dr["計畫名稱"] = Data.Rows[i]["tsbTrustSubsidyName"].ToString();   
                dr["受款人名稱"] = Data.Rows[i]["tsbPayeeName"].ToString();   //領款人

                // Left empty on every exported row.
                dr["原始憑證名稱"] = "";
 
                dr["累計核撥金額"] = Data.Rows[i]["累計核撥金額"].ToString();   //累計核撥金額

                dt.Rows.Add(dr);
            }

            return dt;
        }

        /// <summary>
        /// Maps 委辦 to "2" and 補助 to "3"; any other text, including "", gives "".
        /// </summary>
        private string GetTypeCode(string type)
        {
            string result = "";
            switch (type)
            {
                case "委辦":
                    result = "2";
                    break;
                case "補助":
                    result = "3";
                    break;
            }
            return result;
        }
        
	}
}
