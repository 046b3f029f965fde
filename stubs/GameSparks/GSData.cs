// Replacement for the GameSparks client library: GSData, a view over a string-keyed dictionary of JSON-like values.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameSparks.Core
{
    /// <summary>
    /// Wraps a dictionary whose values are strings, numbers, booleans, nested dictionaries or lists.
    /// The typed getters return null when the key is absent or holds another kind of value.
    /// </summary>
    public class GSData
    {
        public GSData() : this(new Dictionary<string, object>()) { }

        public GSData(IDictionary<string, object> data) { BaseData = data ?? new Dictionary<string, object>(); }

        public IDictionary<string, object> BaseData { get; private set; }

        public bool ContainsKey(string key) { return BaseData.ContainsKey(key); }

        object Value(string key)
        {
            object v;
            return BaseData.TryGetValue(key, out v) ? v : null;
        }

        static bool IsNumber(object v)
        {
            return v is long || v is int || v is double || v is float || v is decimal || v is short || v is byte || v is uint || v is ulong;
        }

        public string GetString(string key) { return Value(key) as string; }

        public int? GetInt(string key) { var v = Value(key); return IsNumber(v) ? Convert.ToInt32(v) : (int?)null; }

        public long? GetLong(string key) { var v = Value(key); return IsNumber(v) ? Convert.ToInt64(v) : (long?)null; }

        public float? GetFloat(string key) { var v = Value(key); return IsNumber(v) ? Convert.ToSingle(v) : (float?)null; }

        public bool? GetBoolean(string key) { var v = Value(key); return v is bool ? (bool)v : (bool?)null; }

        public GSData GetGSData(string key) { return Wrap(Value(key)); }

        public List<GSData> GetGSDataList(string key)
        {
            var list = Value(key) as IEnumerable<object>;
            return list == null ? null : list.Select(Wrap).ToList();
        }

        public List<int> GetIntList(string key)
        {
            var list = Value(key) as IEnumerable<object>;
            return list == null ? null : list.Where(IsNumber).Select(x => Convert.ToInt32(x)).ToList();
        }

        public List<string> GetStringList(string key)
        {
            var list = Value(key) as IEnumerable<object>;
            return list == null ? null : list.Select(x => x as string).ToList();
        }

        public string JSON { get { return GSJson.Write(BaseData); } }

        public override string ToString() { return JSON; }

        static GSData Wrap(object v)
        {
            var g = v as GSData;
            if (g != null) return g;
            var d = v as IDictionary<string, object>;
            return d == null ? null : new GSData(d);
        }
    }

    /// <summary>Reads JSON text into dictionaries, lists and plain values, copies such trees and writes them back.</summary>
    internal static class GSJson
    {
        public static object Read(string text)
        {
            var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            using (var doc = JsonDocument.Parse(text, options)) return From(doc.RootElement);
        }

        static object From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => From(p.Value));
                case JsonValueKind.Array: return e.EnumerateArray().Select(From).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: long l; return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        /// <summary>Deep copy, so a reader that changes what it got does not change the stored original.</summary>
        public static object Copy(object v)
        {
            var g = v as GSData;
            if (g != null) v = g.BaseData;
            var d = v as IDictionary<string, object>;
            if (d != null) return d.ToDictionary(p => p.Key, p => Copy(p.Value));
            var list = v as IEnumerable<object>;
            if (list != null && !(v is string)) return list.Select(Copy).ToList();
            return v;
        }

        public static string Write(object v) { return JsonSerializer.Serialize(Copy(v)); }
    }
}
