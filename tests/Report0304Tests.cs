/*
 * Exports reports 03 and 04 for a chosen month and checks budget and cumulative execution per plan
 * and city, the template file kept on disk, and the no-data message.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace tsbReports.Tests
{
    /// <summary>
    /// Reports 03 and 04, the subsidy budget by plan and city executed to a month.
    /// </summary>
    public class Report0304Tests
    {
        /// <summary>
        /// Signs in afresh and posts only the month over the default fields.
        /// </summary>
        private static Browser Export(string page, string month)
        {
            var b = Browser.SignedIn("/FrmtsbReport" + page + "/Default.aspx");
            b.Press("btnExport", new Dictionary<string, string> { ["ddlMonthType"] = month });
            return b;
        }

        [Fact]
        public void Report03WritesABlockOfTheCitiesPerPlan()
        {
            var b = Export("03", "3");
            Assert.Equal("tsbReport03.xls", b.FileName);
            var t = b.Table();
            // 46 rows: two plans of 23, rows 0 to 22 and 23 to 45, with row 22 labelled 合計.
            Assert.Equal(46, t.Count);
            // Totals add up: 180000 + 50000 = 230000 executed and a budget of 100000 + 50000 =
            // 150000. A city without budget, like 苗栗縣, is blank.
            Assert.Equal(("補助地方計畫", "宜蘭縣", "180000", "50000", "230000"), (t[0]["計畫名稱"], t[0]["受補助縣市"], t[0]["經常門"], t[0]["資本門"], t[0]["經資門總計"]));
            Assert.Equal(("100000", "50000", "150000", "50000"), (t[0]["預算數經常門"], t[0]["預算數資本門"], t[0]["預算數經資門總計"], t[0]["累計執行數"]));
            Assert.Equal(("新竹縣", "80000", "0"), (t[1]["受補助縣市"], t[1]["預算數經常門"], t[1]["累計執行數"]));
            Assert.Equal(("苗栗縣", ""), (t[2]["受補助縣市"], t[2]["預算數經常門"]));
            Assert.Equal(("合計", "50000"), (t[22]["預算數經資門總計"], t[22]["累計執行數"]));
            Assert.Equal(("補助地方子計畫", "50000", "0"), (t[23]["計畫名稱"], t[23]["經資門總計"], t[45]["累計執行數"]));
            Assert.Equal("補助計畫預算分配與執行一覽表[法定預算]      113年01至03月", t[0]["區間"]);
            Assert.Equal("示範機構113年度對地方政府補助案", t[0]["表頭"]);

            // Execution is cumulative to the month chosen: 新竹縣's 30000 under the second plan
            // appears at month 4, not at month 3.
            t = Export("03", "4").Table();
            Assert.Equal(("新竹縣", "30000"), (t[24]["受補助縣市"], t[24]["累計執行數"]));
            Assert.Equal("30000", t[45]["累計執行數"]);
        }

        [Fact]
        public void Report04SavesAndSendsTheFilledTemplate()
        {
            var b = Export("04", "3");
            // The name is the fixed prefix followed by 21 digits; the file is also kept under
            // src/OutputRpt.
            Assert.Matches("^da5700511303-04[0-9]{21}\\.xls$", b.FileName);
            Assert.True(File.Exists(Browser.RepoPath(Path.Combine("src", "OutputRpt", b.FileName))));
            Assert.Equal(1, b.Workbook.NumberOfSheets);
            var rows = b.Rows();
            Assert.Equal(new[] { "備註" }, rows[4].Where(c => c != ""));
            var t = b.Table().Take(3).ToList();
            Assert.Equal(new[] { "合計", "範例機關", "範例機關" }, t.Select(r => r["機關名稱"]));
            Assert.Equal(new[] { "", "A01", "A0101" }, t.Select(r => r["計畫名稱編碼"]));
            // The first row totals the plans: 180000 + 30000 = 210000 and 230000 + 50000 = 280000.
            Assert.Equal(new[] { "210000", "180000", "30000" }, t.Select(r => r["經常門"]));
            Assert.Equal(new[] { "280000", "230000", "50000" }, t.Select(r => r["預算數"]));
            Assert.Equal(new[] { "50000", "50000", "0" }, t.Select(r => r["累計執行數"]));
            Assert.Equal(new[] { "200000", "150000", "50000" }, t.Select(r => r["宜蘭縣預算數"]));
            Assert.Equal(new[] { "0", "0", "" }, t.Select(r => r["新竹縣累計執行數"]));
            Assert.StartsWith("日期:", t[0]["時間"]);
        }

        [Theory]
        [InlineData("03")]
        [InlineData("04")]
        public void AMonthBeforeAnyBudgetOrExecutionGivesAMessage(string page)
        {
            // Month 1 precedes any budget or execution, so no file comes back.
            var b = Export(page, "1");
            Assert.Null(b.FileName);
            Assert.Contains("alert('無資料可匯出。')", b.Html);
        }
    }
}
