/*
 * Turns a sequence of objects into a DataTable by reflecting over the public properties of T.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace ShareFunc
{
    public static class DBFunc
    {
        /// <summary>
        /// One column per public property of T, one row per item.
        /// </summary>
        public static DataTable ModelToDT<T>(IEnumerable<T> items)
        {
            DataTable dt = new DataTable();
            var props = typeof(T).GetProperties();
            foreach (var prop in props)
                dt.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);
            foreach (T item in items)
            {
                DataRow dr = dt.NewRow();
                foreach (var prop in props)
                    dr[prop.Name] = prop.GetValue(item) ?? DBNull.Value;
                dt.Rows.Add(dr);
            }
            return dt;
        }
    }
}
