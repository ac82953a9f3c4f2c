/*
 * Exports report 02 for each money kind and checks the nested category rows, their totals, the
 * paid amounts, the attachment grid and the no-data cases.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace tsbReports.Tests
{
    /// <summary>
    /// Report 02, the subsidised cases by category.
    /// </summary>
    public class Report02Tests
    {
        private const string Page = "/FrmtsbReport02/Default.aspx?MenuID=RPT02";

        /// <summary>
        /// Posts only the money kind over the default fields and asserts a tsbReport02.xls
        /// download.
        /// </summary>
        private static List<Dictionary<string, string>> Export(string moneyType)
        {
            var b = Browser.SignedIn(Page);
            b.Press("btnExport", new Dictionary<string, string> { ["ddlMoneyType"] = moneyType });
            Assert.Equal("tsbReport02.xls", b.FileName);
            return b.Table();
        }

        [Fact]
        public void ExportNestsTheCategoriesWithTheirTotals()
        {
            var t = Export("1");
            Assert.Equal(new[] { "補助地方政府", "一般補助", "縣市補助", "縣政府", "宜蘭縣政府", "小計", "縣政府", "新竹縣政府", "小計",
                "補助民間團體", "社團", "協會", "學會", "某學會", "小計", "113年度總計", "總計" }, t.Select(r => r["SubCatName"]));
            // Colour marks the level: 15 for top categories and the totals, 36 and 40 for the next
            // two levels.
            Assert.Equal(new[] { "15", "36", "40", "15", "15", "15" },
                new[] { 0, 1, 2, 9, 15, 16 }.Select(i => t[i]["ColorVal"]));
            Assert.Equal(new[] { "300000", "300000", "300000", "200000", "200000", "200000", "100000" }, t.Take(7).Select(r => r["合計"]));
            // Paid plus unpaid make the total: 70000 + 290000 = 360000. The year-total row leaves
            // 合計 empty.
            Assert.Equal(("360000", "70000", "290000"), (t[16]["合計"], t[16]["已撥數"], t[16]["未撥數"]));
            Assert.Equal("", t[15]["合計"]);
            Assert.Equal(("補助案一", "V", "註1", "K3"), (t[4]["補捐獎助計畫名稱"], t[4]["計畫執行情形Y"], t[4]["計畫未完成原因"], t[4]["是否派員就地抽查檔案上傳附件代碼"]));
            Assert.Equal("註1：計畫尚未結案\n", t[0]["FootMemo"].Replace("\r", ""));
            Assert.Equal("中華民國113年度", t[0]["DataDate"]);
        }

        [Fact]
        public void PaidAmountFollowsTheMoneyKindPicked()
        {
            // Kind 3 adds kinds 1 and 2 row by row: 50000 + 70000 = 120000, 0 + 30000, 20000 + 0,
            // and a total of 170000.
            Assert.Equal(new[] { "50000", "0", "20000", "70000" }, Paid(Export("1")));
            Assert.Equal(new[] { "70000", "30000", "0", "100000" }, Paid(Export("2")));
            Assert.Equal(new[] { "120000", "30000", "20000", "170000" }, Paid(Export("3")));
        }

        /// <summary>
        /// Keeps the case rows, those with a plan name, and the grand total.
        /// </summary>
        private static IEnumerable<string> Paid(List<Dictionary<string, string>> t) =>
            t.Where(r => r["補捐獎助計畫名稱"] != "" || r["SubCatName"] == "總計").Select(r => r["已撥數"]);

        [Fact]
        public void ShowGridListsTheAttachmentsWithTheirMemoPrefixed()
        {
            var b = Browser.SignedIn(Page);
            b.Press("btnShowGrid");
            // Each attachment's memo appears in its own cell, and report 01's attachments are
            // absent.
            Assert.Contains("<td>附件核定</td>", b.Html);
            Assert.Contains("href=\"../../FUMS/Kernel/filex/?v=K3&amp;s=R&amp;k=1\"", b.Html);
            Assert.DoesNotContain("合約書.pdf", b.Html);
        }

        [Theory]
        [InlineData("txtStartDate", "113/07/01")]
        [InlineData("txtEndDate", "113/13/01")]
        public void DatesThatMatchNoCaseGiveAMessageAndNoDownload(string field, string date)
        {
            var b = Browser.SignedIn(Page);
            b.Press("btnExport", new Dictionary<string, string> { [field] = date });
            Assert.Null(b.FileName);
            Assert.Contains("alert('無資料可匯出。')", b.Html);
        }
    }
}
