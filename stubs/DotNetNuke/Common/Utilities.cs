// Stand-in for DotNetNuke.Common.Utilities (DotNetNuke.dll): Null values, DataCache over
// System.Web.Caching, CBO filling objects from an IDataReader, and Config.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Caching;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Framework.Providers;

namespace DotNetNuke.Common.Utilities
{
    public static class Null
    {
        public static int NullInteger { get { return -1; } }
        public static short NullShort { get { return -1; } }
        public static float NullSingle { get { return float.MinValue; } }
        public static double NullDouble { get { return double.MinValue; } }
        public static decimal NullDecimal { get { return decimal.MinValue; } }
        public static DateTime NullDate { get { return DateTime.MinValue; } }
        public static string NullString { get { return ""; } }
        public static bool NullBoolean { get { return false; } }
        public static Guid NullGuid { get { return Guid.Empty; } }

        public static bool IsNull(object value)
        {
            if (value == null || value == DBNull.Value) return true;
            if (value is int) return (int)value == NullInteger;
            if (value is short) return (short)value == NullShort;
            if (value is float) return (float)value == NullSingle;
            if (value is double) return (double)value == NullDouble;
            if (value is decimal) return (decimal)value == NullDecimal;
            if (value is DateTime) return (DateTime)value == NullDate;
            if (value is string) return (string)value == NullString;
            if (value is Guid) return (Guid)value == NullGuid;
            return false;
        }

        public static object GetNull(object field, object dbNull)
        {
            return IsNull(field) ? dbNull : field;
        }

        public static object SetNull(object value, object field)
        {
            if (value != null && value != DBNull.Value) return value;
            if (field is int) return NullInteger;
            if (field is short) return NullShort;
            if (field is float) return NullSingle;
            if (field is double) return NullDouble;
            if (field is decimal) return NullDecimal;
            if (field is DateTime) return NullDate;
            if (field is bool) return NullBoolean;
            if (field is Guid) return NullGuid;
            return field is string || field == null ? NullString : null;
        }

        public static Guid SetNullGuid(object value)
        {
            return value == null || value == DBNull.Value || value.ToString() == "" ? NullGuid : (value is Guid ? (Guid)value : new Guid(value.ToString()));
        }

        public static float SetNullSingle(object value)
        {
            return value == null || value == DBNull.Value ? NullSingle : Convert.ToSingle(value);
        }

        public static int SetNullInteger(object value)
        {
            return value == null || value == DBNull.Value ? NullInteger : Convert.ToInt32(value);
        }

        public static string SetNullString(object value)
        {
            return value == null || value == DBNull.Value ? NullString : Convert.ToString(value);
        }

        public static bool SetNullBoolean(object value)
        {
            return value != null && value != DBNull.Value && Convert.ToBoolean(value);
        }

        public static DateTime SetNullDateTime(object value)
        {
            return value == null || value == DBNull.Value ? NullDate : Convert.ToDateTime(value);
        }
    }

    public static class DataCache
    {
        /// <summary>
        /// Everything is kept in HttpRuntime.Cache under the key exactly as given. DNN sends these
        /// calls through its configured caching provider instead.
        /// </summary>
        static Cache Cache { get { return HttpRuntime.Cache; } }

        public static object GetCache(string key)
        {
            return key == null ? null : Cache[key];
        }

        public static T GetCache<T>(string key)
        {
            var value = GetCache(key);
            return value is T ? (T)value : default(T);
        }

        public static void SetCache(string key, object value)
        {
            if (key == null) return;
            if (value == null) Cache.Remove(key);
            else Cache.Insert(key, value);
        }

        public static void SetCache(string key, object value, DateTime absoluteExpiration)
        {
            if (key == null) return;
            if (value == null) Cache.Remove(key);
            else Cache.Insert(key, value, null, absoluteExpiration, Cache.NoSlidingExpiration);
        }

        public static void SetCache(string key, object value, TimeSpan slidingExpiration)
        {
            if (key == null) return;
            if (value == null) Cache.Remove(key);
            else Cache.Insert(key, value, null, Cache.NoAbsoluteExpiration, slidingExpiration);
        }

        public static void RemoveCache(string key)
        {
            if (key != null) Cache.Remove(key);
        }
    }

    public delegate object CacheItemExpiredCallback(CacheItemArgs dataArgs);

    public class CacheItemArgs
    {
        public CacheItemArgs(string key, int timeout, CacheItemPriority priority, params object[] parameters)
        {
            CacheKey = key; CacheTimeOut = timeout; CachePriority = priority; ParamList = new ArrayList(parameters ?? new object[0]);
        }

        public string CacheKey { get; set; }
        public int CacheTimeOut { get; set; }
        public CacheItemPriority CachePriority { get; set; }
        public ArrayList ParamList { get; private set; }
    }

    public static class CBO
    {
        // the cached value under args.CacheKey, else what the callback gives, cached for CacheTimeOut minutes
        public static TObject GetCachedObject<TObject>(CacheItemArgs args, CacheItemExpiredCallback callback)
        {
            var value = DataCache.GetCache(args.CacheKey);
            if (value == null)
            {
                value = callback(args);
                // The value is cached for CacheTimeOut minutes as given, and nothing locks around
                // the callback, so two callers that miss at once both run it. DNN scales the
                // timeout by the host's performance setting and locks per key, so only one caller
                // runs the callback.
                if (value != null && args.CacheTimeOut > 0 && Entities.Host.Host.PerformanceSetting != Globals.PerformanceSettings.NoCaching)
                    HttpRuntime.Cache.Insert(args.CacheKey, value, null, DateTime.Now.AddMinutes(args.CacheTimeOut), Cache.NoSlidingExpiration, args.CachePriority, null);
            }
            return value is TObject ? (TObject)value : default(TObject);
        }

        public static Dictionary<TKey, TValue> FillDictionary<TKey, TValue>(string keyField, IDataReader reader)
        {
            var dictionary = new Dictionary<TKey, TValue>();
            try
            {
                while (reader.Read())
                    dictionary[(TKey)Convert.ChangeType(reader[keyField], typeof(TKey))] = (TValue)CreateObject(typeof(TValue), reader);
            }
            finally
            {
                CloseDataReader(reader, true);
            }
            return dictionary;
        }

        public static T FillObject<T>(IDataReader reader)
        {
            try
            {
                return reader.Read() ? CreateObject<T>(reader) : default(T);
            }
            finally
            {
                CloseDataReader(reader, true);
            }
        }

        // fills from the reader's current row (closeReader false: the caller reads and closes)
        public static T FillObject<T>(IDataReader reader, bool closeReader)
        {
            if (closeReader) return FillObject<T>(reader);
            return CreateObject<T>(reader);
        }

        public static object FillObject(IDataReader reader, Type type)
        {
            try
            {
                return reader.Read() ? CreateObject(type, reader) : null;
            }
            finally
            {
                CloseDataReader(reader, true);
            }
        }

        public static List<T> FillCollection<T>(IDataReader reader)
        {
            var list = new List<T>();
            try
            {
                while (reader.Read()) list.Add(CreateObject<T>(reader));
            }
            finally
            {
                CloseDataReader(reader, true);
            }
            return list;
        }

        public static ArrayList FillCollection(IDataReader reader, Type type)
        {
            var list = new ArrayList();
            try
            {
                while (reader.Read()) list.Add(CreateObject(type, reader));
            }
            finally
            {
                CloseDataReader(reader, true);
            }
            return list;
        }

        public static void CloseDataReader(IDataReader reader, bool closeReader)
        {
            if (reader != null && closeReader && !reader.IsClosed) reader.Close();
        }

        static T CreateObject<T>(IDataReader reader)
        {
            return (T)CreateObject(typeof(T), reader);
        }

        static object CreateObject(Type type, IDataReader reader)
        {
            if (type.IsPrimitive || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime))
                return reader.IsDBNull(0) ? null : Convert.ChangeType(reader.GetValue(0), type);
            var item = Activator.CreateInstance(type);
            var hydratable = item as IHydratable;
            if (hydratable != null)
            {
                hydratable.Fill(reader);
                return item;
            }
            for (int i = 0; i < reader.FieldCount; i++)
            {
                var property = type.GetProperty(reader.GetName(i), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property == null || !property.CanWrite) continue;
                var value = reader.GetValue(i);
                if (value == DBNull.Value) continue;
                var target = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                if (target.IsEnum) value = Enum.ToObject(target, Convert.ToInt32(value));
                else if (target == typeof(Guid)) value = value is Guid ? value : new Guid(value.ToString());
                else if (target == typeof(bool) && value is string) value = value.ToString() == "1" || value.ToString().Equals("true", StringComparison.OrdinalIgnoreCase);
                else value = Convert.ChangeType(value, target);
                property.SetValue(item, value, null);
            }
            return item;
        }
    }

    public static class Config
    {
        public static string GetConnectionString()
        {
            var section = ProviderConfiguration.GetProviderConfiguration("data");
            var provider = section == null ? null : (Provider)section.Providers[section.DefaultProvider];
            // Only the provider's connectionString attribute is read, and a missing data section
            // or provider gives "". DNN instead takes the provider's connectionStringName
            // attribute and reads that entry from the connectionStrings section of web.config.
            return provider == null ? "" : provider.Attributes["connectionString"];
        }
    }
}
