using System.Data;
using System.Web.UI.WebControls;

namespace ShareFunc
{
    public static class TmbmFunc
    {
        /// <summary>
        /// Fills the plan list from plan code rows (plnPlanCode, plnPlanName, plnLevel): text
        /// "[code] name", level-2 plans indented, value the code. addEmpty puts an item of
        /// emptyText and value "" first; selectedValue, when given, is selected.
        /// </summary>
        public static void BindPlanDDL(DropDownList ddl, DataTable plans, string selectedValue, string emptyText, bool addEmpty)
        {
            ddl.Items.Clear();
            if (addEmpty)
                ddl.Items.Add(new ListItem(emptyText, ""));
            foreach (DataRow dr in plans.Rows)
            {
                string text = "[" + dr["plnPlanCode"] + "] " + dr["plnPlanName"];
                if (DBConvert.ToConvert<int>(dr["plnLevel"], 0) == 2)
                    text = "　" + text;
                ddl.Items.Add(new ListItem(text, dr["plnPlanCode"].ToString()));
            }
            if (!string.IsNullOrEmpty(selectedValue))
                ddl.SelectedValue = selectedValue;
        }
    }
}
