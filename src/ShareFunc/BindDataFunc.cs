/*
 * Fills a drop-down list with the months 1 to 12, with text equal to value, clearing it first so
 * rebinding adds no duplicates.
 */
using System.Web.UI.WebControls;

namespace ShareFunc
{
    public static class BindDataFunc
    {
        public static void BindMonthDDL(DropDownList ddl)
        {
            ddl.Items.Clear();
            for (int month = 1; month <= 12; month++)
                ddl.Items.Add(new ListItem(month.ToString(), month.ToString()));
        }
    }
}
