/*
 * Exports report 01 through the signed-in page and checks the workbook's rows, the search filters,
 * the cover, the attachment grid and the no-data message.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace tsbReports.Tests
{
    /// <summary>
    /// Report 01, the commissioned cases.
    /// </summary>
    public class Report01Tests
    {
        private const string Page = "/FrmtsbReport01/FrmtsbReport01.aspx?MenuID=RPT01";

        [Fact]
        public void ExportGroupsTheCasesByYearAndSubjectWithTotalsAndNotes()
        {
            // With the default fields the rows run: cases, a 小計 row per subject, a 年度總計 row per
            // year, and a final 總計. Contract amounts: 100000 + 50000 = 150000 for 113, 80000 for
            // 112, 230000 in all.
            var b = Browser.SignedIn(Page);
            b.Press("btnExport");
            Assert.Equal("tsbReport01.xls", b.FileName);
            var t = b.Table();
            Assert.Equal(new[] { "委辦案一", "小計", "委辦案二", "小計", "113年度總計", "委辦案三", "小計", "112年度總計", "總計" },
                t.Select(r => r["委託辦理事項"]));
            // A case without a contract shows 無簽約 in place of its amount, yet its subtotal still
            // counts 50000.
            Assert.Equal(new[] { "100000", "100000", "無簽約", "50000", "150000", "80000", "80000", "80000", "230000" },
                t.Select(r => r["合約金額"]));
            // Realised amounts: 65000 + 10000 = 75000, plus 30000 gives 105000.
            Assert.Equal(new[] { "65000", "65000", "10000", "10000", "75000", "30000", "30000", "30000", "105000" },
                t.Select(r => r["實現數"]));
            Assert.Equal("80000", t[0]["合計"]);
            Assert.Equal("委辦費一般", t[1]["科目"]);
            // Subtotal rows carry colour 36 and year totals carry 15.
            Assert.Equal(new[] { "36", "15" }, new[] { t[1]["ColorVal"], t[4]["ColorVal"] });
            Assert.Equal(("113年03月05日", "113年12月31日", "V", "V"), (t[0]["訂約日期"], t[0]["預定完成時間"], t[0]["按政府採購法辦理Y"], t[0]["納入計畫實施"]));
            Assert.Equal("", t[2]["訂約日期"]);
            Assert.Equal("113年11月15日", t[2]["實際完成時間"]);
            // A row lists its note markers joined by 、, while FootMemo spells each note out on its
            // own line; removing \r lets either line ending pass.
            Assert.Equal(("註1、註2", "註1、註3", ""), (t[0]["備註"], t[2]["備註"], t[5]["備註"]));
            Assert.Equal("註1：委託機關核准文號：院臺字第1號\n註2：訂約延誤說明\n註3：完成時間延後說明\n", t[0]["FootMemo"].Replace("\r", ""));
            Assert.Equal("中華民國113年度", t[0]["DataDate"]);
        }

        [Theory]
        [InlineData("ddltsbPassFlag", "0", "委辦案四")]
        [InlineData("ddltsbMarkUnitNo", "D02", "委辦案二")]
        [InlineData("txttsbPayeeName", "丙公司", "委辦案三")]
        public void ASearchValueLeavesOutTheCasesThatDoNotMatch(string field, string value, string only)
        {
            var b = Browser.SignedIn(Page);
            b.Press("btnExport", new Dictionary<string, string> { [field] = value });
            Assert.Equal(new[] { only }, b.Table().Select(r => r["委託辦理事項"]).Where(n => n.StartsWith("委辦案")));
        }

        /// <summary>
        /// Whatever the dates, the cover reports the whole of year 113; report 02 uses the same
        /// cover.
        /// </summary>
        [Theory]
        [InlineData(Page, "委託辦理計畫(事項)經費報告表")]
        [InlineData("/FrmtsbReport02/Default.aspx?MenuID=RPT02", "補、捐(獎)助其他政府機關或團體私人經費報告表")]
        public void CoverSpansTheWholeWorkingYear(string page, string reportName)
        {
            var b = Browser.SignedIn(page);
            b.Press("btnCover");
            Assert.Equal("Cover.xls", b.FileName);
            var row = b.Table().Single();
            Assert.Equal(("113年度", "〈113年01月01日至113年12月31日〉", reportName), (row["DataYear"], row["DataDate"], row["ReportName"]));
        }

        [Fact]
        public void ShowGridListsTheAttachmentsOfTheCasesFound()
        {
            var b = Browser.SignedIn(Page);
            b.Press("btnShowGrid");
            Assert.Null(b.FileName);
            // The href is HTML-escaped in the page, hence &amp;.
            Assert.Contains("href=\"../../FUMS/Kernel/filex/?v=K1&amp;s=R&amp;k=1\"", b.Html);
            Assert.Contains(">合約書.pdf</a>", b.Html);
            Assert.Contains(">成果報告.pdf</a>", b.Html);
            Assert.DoesNotContain("無關.pdf", b.Html);
        }

        [Theory]
        [InlineData("100/01/01", "100/12/31")]
        [InlineData("", "113/12/31")]
        public void DatesThatMatchNoCaseGiveAMessageAndNoDownload(string start, string end)
        {
            var b = Browser.SignedIn(Page);
            b.Press("btnExport", new Dictionary<string, string> { ["txtStartDate"] = start, ["txtEndDate"] = end });
            Assert.Null(b.FileName);
            Assert.Contains("alert('無資料可匯出。')", b.Html);
        }
    }
}
