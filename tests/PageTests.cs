/*
 * Signs in through Browser and checks each report page's lists and default fields, the refusal of
 * a user without the menu right on first load and on postback, and the return to the requested
 * page after login. Expected values are those of year 113, the year signed in with.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace tsbReports.Tests
{
    /// <summary>
    /// Every page opens with its lists filled; rights and sign-in.
    /// </summary>
    public class PageTests
    {
        /// <summary>
        /// The ROC year is the AD year less 1911: 2024-03-05 gives 113/03/05.
        /// </summary>
        private static string TodayRoc => (DateTime.Now.Year - 1911) + DateTime.Now.ToString("/MM/dd");

        [Fact]
        public void Report01And02OpenWithTheirListsOfYear113()
        {
            var b = Browser.SignedIn("/FrmtsbReport01/FrmtsbReport01.aspx?MenuID=RPT01");
            // The empty first item renders as "=". P0101 is level 2, hence the full-width space
            // TmbmFunc.BindPlanDDL puts before it.
            Assert.Equal(new List<string> { "=", "P01=[P01] 補助地方計畫", "P0101=　[P0101] 補助地方子計畫", "P02=[P02] 委辦研究計畫" }, b.Options("ddltsbPlanCode"));
            Assert.Equal(new List<string> { "=...............", "02510001=[02510001] 委辦費一般", "02510002=[02510002] 委辦費研究" }, b.Options("ddltsbOutlayCode"));
            Assert.Equal(b.Options("ddltsbBgtUnitNo"), b.Options("ddltsbMarkUnitNo"));
            Assert.Contains("D02=綜合規劃組", b.Options("ddltsbBgtUnitNo"));
            var fields = b.Fields();
            // Default search values: pass flag 1, from the first day of year 113 to today.
            Assert.Equal("1", fields["ddltsbPassFlag"]);
            Assert.Equal("113/01/01", fields["txtStartDate"]);
            Assert.Equal(TodayRoc, fields["txtEndDate"]);

            b.Open("/FrmtsbReport02/Default.aspx?MenuID=RPT02");
            Assert.Equal(new List<string> { "=...............", "04100001=[04100001] 獎補助費地方" }, b.Options("ddltsbOutlayCode"));
            Assert.Equal(new List<string> { "3=.....", "1=暫付金額", "2=實支金額" }, b.Options("ddlMoneyType"));
            // Four options: the empty item and three plans.
            Assert.Equal(4, b.Options("ddltsbPlanCode").Count);
        }

        [Theory]
        [InlineData("03", "ddlMonthType", 12, "12=12")]
        [InlineData("04", "ddlMonthType", 12, "1=1")]
        [InlineData("05", "ddlSeasonType", 4, "2=第2季")]
        [InlineData("06", "ddlSeasonType", 4, "4=第4季")]
        public void MonthAndQuarterPagesOpen(string page, string list, int count, string option)
        {
            var b = Browser.SignedIn("/FrmtsbReport" + page + "/Default.aspx");
            Assert.Equal(count, b.Options(list).Count);
            Assert.Contains(option, b.Options(list));
        }

        [Fact]
        public void Report07To09OpenWithTheirLists()
        {
            var b = Browser.SignedIn("/FrmtsbReport07/Default.aspx");
            Assert.Equal(new List<string> { "=.....", "P01=[P01] 補助地方計畫", "P0101=　[P0101] 補助地方子計畫", "P02=[P02] 委辦研究計畫" }, b.Options("ddltsbPlanCode"));
            Assert.Equal(12, b.Options("ddlStartMonth").Count);
            Assert.Equal(12, b.Options("ddlEndMonth").Count);
            Assert.Equal(new List<string> { "=.....", "宜蘭縣=宜蘭縣", "新竹縣=新竹縣", "臺北市=臺北市", "高雄市=高雄市" }, b.Options("ddltsbCityName"));
            Assert.Equal(new List<string> { "=.....", "1=1.地方政府", "2=2.民間團體" }, b.Options("ddltsbPayeeRoleType"));

            b.Open("/FrmtsbReport08/Default.aspx");
            Assert.Equal(5, b.Options("ddltsbCityName").Count);

            b.Open("/FrmtsbReport09/Default.aspx");
            // The end date is today while the current year is 113, otherwise the last day of 113.
            Assert.Equal(DateTime.Now.Year == 2024 ? TodayRoc : "113/12/31", b.Fields()["txtDateE"]);
        }

        [Theory]
        [InlineData("/FrmtsbReport01/FrmtsbReport01.aspx?MenuID=RPT01")]
        [InlineData("/FrmtsbReport02/Default.aspx?MenuID=RPT02")]
        public void AUserWithoutARightIsRefused(string page)
        {
            // U002 has no right on these menus, so the page shows the refusal and no form.
            var b = Browser.SignedIn(page, "U002");
            Assert.Contains("您沒有權限進入此單元。", b.Html);
            Assert.DoesNotContain("<form", b.Html);

            // The form of a user who has the right, posted back by one who has not, sends no file.
            b.Html = Browser.SignedIn(page).Html;
            // b still posts with U002's cookies, so the right must also be checked on postback and
            // not only on first load.
            b.Press("btnExport");
            Assert.Null(b.FileName);
            Assert.Contains("您沒有權限進入此單元。", b.Html);
        }

        [Fact]
        public void APageAskedForBeforeSigningInOpensAfterIt()
        {
            var b = Browser.SignedIn("/FrmtsbReport05/Default.aspx");
            // SignedIn has already asserted the detour through the login page.
            Assert.Equal("/FrmtsbReport05/Default.aspx", b.Url.AbsolutePath);
            Assert.Contains("ddlSeasonType", b.Html);
        }
    }
}
