/*
 * Drives the export of reports 07, 08 and 09 through signed-in page requests and checks the
 * resulting workbooks. Reports 07 and 08 take a start and end month and refuse a start later than
 * the end. Report 07 can also narrow the cases by city, plan code or payee role. Report 09 takes a
 * closing date, txtDateE, and counts from 1 January of that year. A filter that matches nothing
 * yields an alert and no file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace tsbReports.Tests
{
    /// <summary>
    /// Reports 07 and 08, approved and executed amounts by month range, and 09, the
    /// year's payees.
    /// </summary>
    public class Report070809Tests
    {
        private static Browser Export(string page, Dictionary<string, string> values)
        {
            var b = Browser.SignedIn("/FrmtsbReport" + page + "/Default.aspx");
            b.Press("btnExport", values);
            return b;
        }

        /// <summary>
        /// Builds a fresh dictionary on every call, so a test can add its own filter fields to it
        /// without affecting other tests.
        /// </summary>
        private static Dictionary<string, string> Months(string start, string end) =>
            new Dictionary<string, string> { ["ddlStartMonth"] = start, ["ddlEndMonth"] = end };

        [Fact]
        public void Report07ListsTheSubsidisedCasesWithWhatWasPaidInTheMonths()
        {
            var b = Export("07", Months("3", "4"));
            Assert.Equal("tsbReport07.xls", b.FileName);
            var t = b.Table();
            Assert.Equal(new[] { "補助案一", "補助案二", "補助案三" }, t.Select(r => r["摘要"]));
            Assert.Equal(new[] { "宜蘭縣政府", "新竹縣政府", "某學會" }, t.Select(r => r["受補助單位"]));
            Assert.Equal(new[] { "200000", "100000", "60000" }, t.Select(r => r["核定數"]));
            Assert.Equal(new[] { "50000", "30000", "0" }, t.Select(r => r["執行數"]));
            Assert.Equal("獎補助費地方", t[0]["科目分支"]);
            // The range is written with the year in the Minguo count and runs from the first day
            // of the start month to the last day of the end month.
            Assert.Equal("113年度 3/1~4/30", t[0]["區間"]);
        }

        [Theory]
        [InlineData("ddltsbCityName", "宜蘭縣", "補助案一")]
        [InlineData("ddltsbPlanCode", "P0101", "補助案二")]
        [InlineData("ddltsbPayeeRoleType", "2", "補助案三")]
        public void Report07LeavesOutTheCasesThatDoNotMatch(string field, string value, string only)
        {
            // The whole year is searched so that only the added filter decides which case remains.
            var values = Months("1", "12");
            values[field] = value;
            Assert.Equal(new[] { only }, Export("07", values).Table().Select(r => r["摘要"]));
        }

        [Fact]
        public void Report08ListsTheCommissionedCases()
        {
            var b = Export("08", Months("1", "2"));
            Assert.Equal("tsbReport08.xls", b.FileName);
            var t = b.Table();
            Assert.Equal(new[] { "委辦案一", "委辦案三", "委辦案四", "委辦案二" }, t.Select(r => r["摘要"]));
            Assert.Equal(new[] { "甲研究社", "丙公司", "丁顧問", "乙大學" }, t.Select(r => r["受委辦單位"]));
            Assert.Equal(new[] { "5000", "0", "0", "0" }, t.Select(r => r["執行數"]));
            // Year 113 is 2024, a leap year, so February ends on the 29th.
            Assert.Equal("113年度 1/1~2/29", t[0]["區間"]);
        }

        [Theory]
        [InlineData("07")]
        [InlineData("08")]
        public void AStartMonthAfterTheEndMonthIsRefused(string page)
        {
            // Month 5 after month 4 must stop the export before any file is made.
            var b = Export(page, Months("5", "4"));
            Assert.Null(b.FileName);
            Assert.Contains("alert('起始月不可大於迄末月')", b.Html);
        }

        [Fact]
        public void Report09ListsTheYearsCasesWithWhatWasPaidToEachPayee()
        {
            var b = Export("09", new Dictionary<string, string> { ["txtDateE"] = "113/04/15" });
            Assert.Equal("tsbReport09.xls", b.FileName);
            var t = b.Table();
            // Rows come in 類別 order, with the four 委辦 cases under 2 ahead of the three 補助 cases
            // under 3.
            Assert.Equal(new[] { "2", "2", "2", "2", "3", "3", "3" }, t.Select(r => r["類別"]));
            Assert.Equal(new[] { "委辦案一", "委辦案二", "委辦案三", "委辦案四", "補助案一", "補助案二", "補助案三" }, t.Select(r => r["計畫名稱"]));
            Assert.Equal(new[] { "65000", "0", "0", "0", "50000", "0", "0" }, t.Select(r => r["累計核撥金額"]));
            Assert.Equal(("宜蘭縣政府", ""), (t[4]["受款人名稱"], t[4]["原始憑證名稱"]));
            Assert.Equal("民國  113  年  1  月  1  日至  4  月  15  日", t[0]["區間"]);

            // A 截止日期 that is no date counts to today, as an empty one does.
            b = Export("09", new Dictionary<string, string> { ["txtDateE"] = "113/02/30" });
            // The expected range is built from today's date, subtracting 1911 to get the Minguo
            // year, so 2024 gives 113.
            Assert.Equal(string.Format("民國  {0}  年  1  月  1  日至  {1}  月  {2}  日", DateTime.Now.Year - 1911, DateTime.Now.Month, DateTime.Now.Day),
                b.Table()[0]["區間"]);
        }

        [Fact]
        public void NoMatchingCaseGivesAMessage()
        {
            var values = Months("1", "12");
            values["ddltsbCityName"] = "高雄市";
            var b = Export("07", values);
            Assert.Null(b.FileName);
            Assert.Contains("alert('無資料可匯出。')", b.Html);
        }
    }
}
