/*
 * Exercises the export buttons of the quarterly report pages 05 and 06. Each test opens a page
 * signed in, presses btnExport with a quarter chosen in ddlSeasonType, and checks the downloaded
 * workbook's file name and table rows. Quarter 2 is used for the filled reports. Quarter 4 covers
 * the case with nothing paid, where no file comes back and the page keeps the selection.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace tsbReports.Tests
{
    /// <summary>
    /// Reports 05 and 06, the quarterly subsidy reports.
    /// </summary>
    public class Report0506Tests
    {
        /// <summary>
        /// Returns the browser after the export so each test can read the file name, the parsed
        /// table or the page HTML from the same response.
        /// </summary>
        private static Browser Export(string page, string quarter)
        {
            var b = Browser.SignedIn("/FrmtsbReport" + page + "/Default.aspx");
            b.Press("btnExport", new Dictionary<string, string> { ["ddlSeasonType"] = quarter });
            return b;
        }

        [Fact]
        public void Report05ListsTheQuartersPaymentsByRecipientCategory()
        {
            var b = Export("05", "2");
            Assert.Equal("tsbReport05.xls", b.FileName);
            var t = b.Table();
            // Rows run total first, then each category heading followed by its members, and 編號
            // numbers only the member rows, continuing from 1 to 3 across categories.
            Assert.Equal(new[] { "合計", "一、地方政府", "宜蘭縣政府", "新竹縣政府", "二、民間團體", "某學會" }, t.Select(r => r["受補助單位"]));
            Assert.Equal(new[] { "", "", "1", "2", "", "3" }, t.Select(r => r["編號"]));
            // Category rows sum their members and the 合計 row sums the categories: 70000 + 30000 =
            // 100000, plus 20000 gives 120000.
            Assert.Equal(new[] { "120000", "100000", "70000", "30000", "20000", "20000" }, t.Select(r => r["撥款金額"]));
            Assert.Equal(new[] { "170000", "150000", "120000", "30000", "20000", "20000" }, t.Select(r => r["累計撥款金額"]));
            Assert.Equal(("113/02/01", "113/01/20", "補助案一", "秘書室"), (t[2]["補助日期"], t[2]["核准日期"], t[2]["用途"], t[2]["承辦單位"]));
            Assert.Equal("113年度截至第2季止", t[0]["季別"]);
        }

        [Fact]
        public void Report06SavesAndSendsTheWorkPlanItems()
        {
            var b = Export("06", "2");
            Assert.Matches("^da570051132-06[0-9]{21}\\.xls$", b.FileName);
            // Besides being returned, the workbook must also be saved under src/OutputRpt with the
            // same name.
            Assert.True(File.Exists(Browser.RepoPath(Path.Combine("src", "OutputRpt", b.FileName))));
            Assert.Equal(1, b.Workbook.NumberOfSheets);
            var t = b.Table();
            // The 合計 column adds the other agency's amount and the group's own share to this
            // agency's: 360000 + 50000 + 10000 = 420000.
            Assert.Equal(("範例機關總計", "360000", "420000", "120000", "170000", "50000", "10000"), (t[0]["項目"], t[0]["本機關補助金額"],
                t[0]["合計"], t[0]["本季"], t[0]["截至本季累計撥款金額"], t[0]["他機關補助金額"], t[0]["團體自付金額"]));
            var item = t.FindIndex(r => r["項目"] == "補助地方計畫");
            Assert.Equal(("260000", "320000", "90000", "140000"), (t[item]["本機關補助金額"], t[item]["合計"], t[item]["本季"], t[item]["截至本季累計撥款金額"]));
            // The cases sit in the rows right after their work-plan item, with 項目 left blank and
            // the three attachment flags marked V.
            Assert.Equal(new[] { "補助案一", "補助案三" }, t.Skip(item + 1).Take(2).Select(r => r["用途"]));
            Assert.Equal(("", "V", "V", "V"), (t[item + 1]["項目"], t[item + 1]["是檢附領據"], t[item + 1]["是檢附會計報告"], t[item + 1]["是原始憑證送審計機關"]));
            Assert.Equal("民國113年度第2季", t[0]["季別"]);
        }

        [Theory]
        [InlineData("05")]
        [InlineData("06")]
        public void AQuarterWithNoPaymentGivesAMessageAndKeepsTheSearch(string page)
        {
            var b = Export(page, "4");
            // A null file name means the export produced no download at all.
            Assert.Null(b.FileName);
            Assert.Contains("alert('無資料可匯出。')", b.Html);
            Assert.Equal("4", b.Fields()["ddlSeasonType"]);
        }
    }
}
