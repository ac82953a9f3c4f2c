/*
 * Drives the site for the end-to-end tests. Open and Press send requests, and Read keeps either
 * the page's HTML or, for an attachment, its file name and parsed .xls workbook. Fields, Options,
 * Rows and Table read those back. Press rebuilds the form from the current Html, so a page must
 * have been read before it. The assembly attribute runs the test classes one after another.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using NPOI.HSSF.UserModel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace tsbReports.Tests
{
    /// <summary>
    /// Drives the running site (http://127.0.0.1:8080, or TSB_SITE) as a browser would: one
    /// session per instance, forms posted back with all their fields and the button pressed.
    /// </summary>
    public sealed class Browser
    {
        public static readonly string Site = Environment.GetEnvironmentVariable("TSB_SITE") ?? "http://127.0.0.1:8080";

        /// <summary>
        /// Each Browser has its own cookie container, so sign-in and session cookies carry across
        /// its requests but never between instances.
        /// </summary>
        private readonly HttpClient _http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });

        /// <summary>
        /// Settable so a test can put another session's page in place and post it with this
        /// instance's cookies.
        /// </summary>
        public string Html { get; set; }
        public Uri Url { get; private set; }

        /// <summary>
        /// The last download: its file name and its workbook.
        /// </summary>
        public string FileName { get; private set; }
        public HSSFWorkbook Workbook { get; private set; }

        /// <summary>
        /// Opening a protected page while signed out ends on the login page once redirects are
        /// followed. Pressing btnLogin with the user and year 113 then signs in.
        /// </summary>
        public static Browser SignedIn(string path, string user = "U001")
        {
            var browser = new Browser();
            browser.Open(path);
            Assert.Contains("/Account/Login.aspx", browser.Url.AbsolutePath);
            browser.Press("btnLogin", new Dictionary<string, string> { ["txtUserNo"] = user, ["txtYear"] = "113" });
            return browser;
        }

        public void Open(string path) => Read(_http.GetAsync(Site + path).Result);

        /// <summary>
        /// Posts the form back with the page's fields, the changed values and the button.
        /// </summary>
        public void Press(string button, Dictionary<string, string> values = null)
        {
            // Page fields come first, then the given values over them, then the button. Fields
            // skips submit inputs, so only the pressed button is posted, which is how WebForms
            // tells which button was clicked.
            var fields = Fields();
            foreach (var pair in values ?? new Dictionary<string, string>())
                fields[pair.Key] = pair.Value;
            fields[button] = "x";
            // The action is HTML-decoded for &amp; and resolved against Url, so a relative action
            // works.
            string action = WebUtility.HtmlDecode(Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value);
            Read(_http.PostAsync(new Uri(Url, action), new FormUrlEncodedContent(fields)).Result);
        }

        public Dictionary<string, string> Fields()
        {
            var fields = new Dictionary<string, string>();
            foreach (Match input in Regex.Matches(Html, "<input[^>]*>"))
            {
                var attrs = Attributes(input.Value);
                if (attrs.ContainsKey("name") && attrs.GetValueOrDefault("type") != "submit")
                    fields[attrs["name"]] = attrs.GetValueOrDefault("value", "");
            }
            // Matches only select tags whose name is their first attribute. The value is the
            // option marked selected, else the first option, else "" for an empty list.
            foreach (Match select in Regex.Matches(Html, "<select name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                var chosen = Regex.Match(select.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
                if (!chosen.Success)
                    chosen = Regex.Match(select.Groups[2].Value, "<option value=\"([^\"]*)\"");
                fields[select.Groups[1].Value] = WebUtility.HtmlDecode(chosen.Groups[1].Value);
            }
            return fields;
        }

        /// <summary>
        /// The options of a drop-down list as "value=text".
        /// </summary>
        public List<string> Options(string name)
        {
            // A missing list gives an empty result; an option with value P01 and text [P01] 補助地方計畫
            // yields P01=[P01] 補助地方計畫.
            string list = Regex.Match(Html, "<select name=\"" + name + "\"[^>]*>(.*?)</select>", RegexOptions.Singleline).Groups[1].Value;
            return Regex.Matches(list, "<option[^>]*value=\"([^\"]*)\">([^<]*)</option>")
                .Select(m => WebUtility.HtmlDecode(m.Groups[1].Value) + "=" + WebUtility.HtmlDecode(m.Groups[2].Value)).ToList();
        }

        /// <summary>
        /// The rows of a sheet of the last download, each cell as text; missing cells are "".
        /// </summary>
        public List<string[]> Rows(int sheet = 0)
        {
            var s = Workbook.GetSheetAt(sheet);
            var rows = new List<string[]>();
            // LastRowNum is the index of the last row, hence <=. Absent rows become empty arrays
            // so list indexes match sheet rows. LastCellNum is one past the last cell, so Range
            // covers every cell.
            for (int r = 0; r <= s.LastRowNum; r++)
            {
                var row = s.GetRow(r);
                rows.Add(row == null ? new string[0] : Enumerable.Range(0, row.LastCellNum).Select(c => row.GetCell(c)?.ToString() ?? "").ToArray());
            }
            return rows;
        }

        /// <summary>
        /// The data rows of sheet 0 as column name to text, the header row giving the names.
        /// </summary>
        public List<Dictionary<string, string>> Table()
        {
            var rows = Rows();
            // Cells beyond a row's end read as "", cells past the header are dropped, and two
            // equal header names make ToDictionary throw.
            return rows.Skip(1).Select(r => rows[0].Select((name, i) => (name, value: i < r.Length ? r[i] : ""))
                .ToDictionary(x => x.name, x => x.value)).ToList();
        }

        private void Read(HttpResponseMessage response)
        {
            // Any status other than 200 fails the test at once; Url takes the final address after
            // redirects.
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Url = response.RequestMessage.RequestUri;
            var disposition = response.Content.Headers.ContentDisposition?.ToString()
                ?? (response.Headers.TryGetValues("Content-Disposition", out var v) ? v.First() : null);
            byte[] body = response.Content.ReadAsByteArrayAsync().Result;
            if (disposition != null)
            {
                // The name may be quoted or not, ends at a quote or semicolon, and is then
                // percent-decoded: filename="tsbReport01.xls" gives tsbReport01.xls.
                FileName = Uri.UnescapeDataString(Regex.Match(disposition, "filename=\"?([^\";]+)").Groups[1].Value);
                // On a download Html keeps the last page, so a later Press posts that form again.
                Workbook = new HSSFWorkbook(new MemoryStream(body));
            }
            else
            {
                FileName = null;
                Workbook = null;
                Html = System.Text.Encoding.UTF8.GetString(body);
            }
        }

        /// <summary>
        /// Reads only double-quoted attributes; a repeated name keeps its first value,
        /// HTML-decoded.
        /// </summary>
        private static Dictionary<string, string> Attributes(string tag) =>
            Regex.Matches(tag, "([\\w-]+)=\"([^\"]*)\"").GroupBy(m => m.Groups[1].Value)
                .ToDictionary(g => g.Key, g => WebUtility.HtmlDecode(g.First().Groups[2].Value));

        /// <summary>
        /// The repository's folder, found upwards from the test's own.
        /// </summary>
        public static string RepoPath(string relative)
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            // Climbs until a folder holds start.sh; reaching the root without one makes dir null
            // and throws.
            while (!File.Exists(Path.Combine(dir.FullName, "start.sh")))
                dir = dir.Parent;
            return Path.Combine(dir.FullName, relative);
        }
    }
}
