using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;

namespace Core.BaseForm
{
    /// <summary>
    /// The base of the report pages: the signed-in user and working year kept in the session
    /// (Session["UserNo"], Session["default_Year"]), the search values of the page and its
    /// settings. A request with nobody signed in goes to the sign-in page first.
    /// </summary>
    public class basePage : Page
    {
        protected override void OnPreInit(EventArgs e)
        {
            if (Session["UserNo"] == null)
                Response.Redirect("~/Account/Login.aspx?ReturnUrl=" + HttpUtility.UrlEncode(Request.RawUrl), true);
            base.OnPreInit(e);
        }

        /// <summary>
        /// The working year (ROC) that the user chose.
        /// </summary>
        public short DefYear
        {
            get { return Convert.ToInt16(Session["default_Year"]); }
        }

        public string UserNo
        {
            get { return Session["UserNo"].ToString(); }
        }

        /// <summary>
        /// The user's right on the page's menu.
        /// </summary>
        public string Mod { get; set; }

        /// <summary>
        /// The search values, kept in view state across the postbacks of one page.
        /// </summary>
        public Dictionary<string, string> SearchValue
        {
            get
            {
                var value = ViewState["SearchValue"] as Dictionary<string, string>;
                if (value == null)
                    ViewState["SearchValue"] = value = new Dictionary<string, string>();
                return value;
            }
            set { ViewState["SearchValue"] = value; }
        }

        public Core.Model.PageBar PageBar { get; set; }

        private QueryStringReader _queryString;

        public QueryStringReader QueryString
        {
            get { return _queryString ?? (_queryString = new QueryStringReader(Request.QueryString)); }
        }

        /// <summary>
        /// The page's settings, kept in the session under the page's name; a new T the first time.
        /// </summary>
        public T GetPageSettingsByModel<T>(string pageName) where T : new()
        {
            string key = "PageSettings." + pageName + "." + typeof(T).FullName;
            if (!(Session[key] is T))
                Session[key] = new T();
            return (T)Session[key];
        }
    }

    public class QueryStringReader
    {
        private readonly System.Collections.Specialized.NameValueCollection _values;

        public QueryStringReader(System.Collections.Specialized.NameValueCollection values)
        {
            _values = values;
        }

        /// <summary>
        /// The value of name; a missing one gives "" when emptyIfMissing, else null.
        /// </summary>
        public string GetValue(string name, bool emptyIfMissing)
        {
            return _values[name] ?? (emptyIfMissing ? "" : null);
        }
    }
}
