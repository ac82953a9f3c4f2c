using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using MySqlConnector;

namespace DB
{
    /// <summary>
    /// Runs a query on the tsbReports database (connection string "tsbReports" of Web.config).
    /// Every value goes in as a parameter: pass name and value pairs, "@year", 113, ...
    /// </summary>
    public static class DBHelper
    {
        public static DataTable Query(string sql, params object[] parameters)
        {
            using (var conn = new MySqlConnection(ConfigurationManager.ConnectionStrings["tsbReports"].ConnectionString))
            using (var cmd = new MySqlCommand(sql, conn))
            {
                for (int i = 0; i < parameters.Length; i += 2)
                    cmd.Parameters.AddWithValue((string)parameters[i], parameters[i + 1] ?? DBNull.Value);
                var dt = new DataTable();
                conn.Open();
                using (var reader = cmd.ExecuteReader())
                    dt.Load(reader);
                return dt;
            }
        }

        /// <summary>
        /// The rows as T, each column into the property of the same name.
        /// </summary>
        public static List<T> Query<T>(string sql, params object[] parameters) where T : new()
        {
            var list = new List<T>();
            foreach (DataRow dr in Query(sql, parameters).Rows)
            {
                T item = new T();
                foreach (DataColumn col in dr.Table.Columns)
                {
                    var prop = typeof(T).GetProperty(col.ColumnName);
                    if (prop != null && dr[col] != DBNull.Value)
                        prop.SetValue(item, Convert.ChangeType(dr[col], Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType));
                }
                list.Add(item);
            }
            return list;
        }
    }
}
