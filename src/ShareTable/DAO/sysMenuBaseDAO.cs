using System;
using DB;

namespace ShareTable.DAO
{
    /// <summary>
    /// The menu rights (sysMenuBase). Each query opens and closes its own pooled connection, so
    /// Dispose has nothing to release.
    /// </summary>
    public class sysMenuBaseDAO : IDisposable
    {
        /// <summary>
        /// The user's right (Mod) on the menu; "" when the user has none.
        /// </summary>
        public string checkMenu(string menuID, string userNo)
        {
            var dt = DBHelper.Query("SELECT `Mod` FROM sysMenuBase WHERE MenuID = @menuID AND UserNo = @userNo",
                "@menuID", menuID, "@userNo", userNo);
            return dt.Rows.Count == 0 ? "" : dt.Rows[0]["Mod"].ToString();
        }

        public void Dispose()
        {
        }
    }
}
