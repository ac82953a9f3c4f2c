using System;

namespace ShareFunc
{
    public static class DBConvert
    {
        /// <summary>
        /// A database value as T; null and DBNull give defaultValue.
        /// </summary>
        public static T ToConvert<T>(object value, T defaultValue)
        {
            if (value == null || value == DBNull.Value)
                return defaultValue;
            if (value is T)
                return (T)value;
            return (T)Convert.ChangeType(value, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
        }
    }
}
