using System.Web;

namespace ToolsFun
{
    public static class WebMsgFun
    {
        /// <summary>
        /// Writes the alert straight into the response, so that it reaches the browser even when
        /// Response.End follows and the page is never rendered.
        /// </summary>
        public static void Show(string message)
        {
            HttpContext.Current.Response.Write("<script type=\"text/javascript\">alert('" + HttpUtility.JavaScriptStringEncode(message) + "');</script>");
        }
    }
}
