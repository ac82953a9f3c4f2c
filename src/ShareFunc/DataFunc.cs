using System.Collections.Generic;
using System.Web.UI;
using MyLibrary;

namespace ShareFunc
{
    public static class DataFunc
    {
        /// <summary>
        /// The panel's inputs into the search values (keys as WebControlExt makes them), plus
        /// tsbYear = year.
        /// </summary>
        public static void SetSearchValue(Dictionary<string, string> searchValue, Control panel, string year)
        {
            panel.GetControlsValue(searchValue);
            searchValue["tsbYear"] = year;
        }
    }
}
