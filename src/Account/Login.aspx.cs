using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace UI.tsbReports.Web.Account
{
    /// <summary>
    /// Sign-in stand-in. The larger system's sign-in is not rebuilt here: this page takes a user
    /// number and a working year (ROC, e.g. 113), with no password, puts them in the session as
    /// Session["UserNo"] and Session["default_Year"], and returns to the page asked for.
    /// </summary>
    public class Login : Page
    {
        protected TextBox txtUserNo;
        protected TextBox txtYear;

        protected void btnLogin_Click(object sender, EventArgs e)
        {
            short year;
            if (string.IsNullOrWhiteSpace(txtUserNo.Text) || !short.TryParse(txtYear.Text, out year))
                return;
            Session["UserNo"] = txtUserNo.Text.Trim();
            Session["default_Year"] = year;
            string returnUrl = Request.QueryString["ReturnUrl"];
            Response.Redirect(string.IsNullOrEmpty(returnUrl) || !returnUrl.StartsWith("/") || returnUrl.StartsWith("//") ? "~/" : returnUrl);
        }
    }
}
