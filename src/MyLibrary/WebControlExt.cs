/*
 * Copies the values of a control tree into a dictionary and back, so a search panel's inputs can
 * be saved and restored. Both walks descend through any control that is neither a TextBox nor a
 * DropDownList, and both name their entries with Key.
 */
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace MyLibrary
{
    /// <summary>
    /// Moves the search panel's text boxes and drop-down lists to and from a dictionary whose key
    /// is the control's ID less its type prefix: txttsbPayeeName -> tsbPayeeName,
    /// ddlSeasonType -> SeasonType.
    /// </summary>
    public static class WebControlExt
    {
        /// <summary>
        /// When two controls share a key, the one visited later wins. Children of a container are
        /// visited before that container's later siblings.
        /// </summary>
        public static void GetControlsValue(this Control panel, Dictionary<string, string> values)
        {
            foreach (Control control in panel.Controls)
            {
                if (control is TextBox)
                    values[Key(control)] = ((TextBox)control).Text;
                else if (control is DropDownList)
                    values[Key(control)] = ((DropDownList)control).SelectedValue;
                else
                    GetControlsValue(control, values);
            }
        }

        public static void SetControlsValue(this Control panel, Dictionary<string, string> values)
        {
            foreach (Control control in panel.Controls)
            {
                string value;
                // A missing key leaves the control as it is. A list whose items lack the value
                // keeps its selection, rather than throwing on SelectedValue.
                if (!(control is TextBox || control is DropDownList))
                    SetControlsValue(control, values);
                else if (!values.TryGetValue(Key(control), out value))
                    continue;
                else if (control is TextBox)
                    ((TextBox)control).Text = value;
                else if (((DropDownList)control).Items.FindByValue(value) != null)
                    ((DropDownList)control).SelectedValue = value;
            }
        }

        private static string Key(Control control)
        {
            string id = control.ID;
            // Any other prefix stays in the key: lblTitle gives lblTitle.
            return id.StartsWith("txt") || id.StartsWith("ddl") ? id.Substring(3) : id;
        }
    }
}
