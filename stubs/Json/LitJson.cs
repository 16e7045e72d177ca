// Stand-in for LitJson (JsonData, JsonMapper; library not available): the text is parsed and written by Newtonsoft.Json,
// JsonData keeps LitJson's shape (ints, longs, doubles, strings, bools, arrays, objects with their key order).
// A missing key reads as null (the game tests `data["key"] != null`).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    internal enum JsonType { None, Object, Array, String, Int, Long, Double, Boolean }

    public class JsonData
    {
        JsonType type;
        object value;                                           // string, int, long, double, bool
        List<JsonData> array;
        Dictionary<string, JsonData> obj;
        List<string> keys;                                      // object key order

        public JsonData() { }
        public JsonData(bool b) { type = JsonType.Boolean; value = b; }
        public JsonData(int i) { type = JsonType.Int; value = i; }
        public JsonData(long l) { type = JsonType.Long; value = l; }
        public JsonData(double d) { type = JsonType.Double; value = d; }
        public JsonData(string s) { type = JsonType.String; value = s; }

        public static implicit operator JsonData(string data) { return new JsonData(data); }

        public static explicit operator int(JsonData data)
        {
            if (data.type == JsonType.Int) return (int)data.value;
            if (data.type == JsonType.Long && (long)data.value >= int.MinValue && (long)data.value <= int.MaxValue) return (int)(long)data.value;
            throw new InvalidCastException("Instance of JsonData doesn't hold an int");
        }

        public static explicit operator long(JsonData data)
        {
            if (data.type == JsonType.Long) return (long)data.value;
            if (data.type == JsonType.Int) return (int)data.value;
            throw new InvalidCastException("Instance of JsonData doesn't hold a long");
        }

        public static explicit operator string(JsonData data)
        {
            // A null JsonData casts to a null string here; LitJson's cast reads the type first and
            // so throws on null.
            if (data == null) return null;
            if (data.type != JsonType.String) throw new InvalidCastException("Instance of JsonData doesn't hold a string");
            return (string)data.value;
        }

        public int Count
        {
            get
            {
                if (type == JsonType.Array) return array.Count;
                if (type == JsonType.Object) return obj.Count;
                throw new InvalidOperationException("Instance of JsonData is not a collection");
            }
        }

        public ICollection<string> Keys
        {
            get
            {
                EnsureObject();
                return keys.AsReadOnly();
            }
        }

        public JsonData this[string prop_name]
        {
            get
            {
                EnsureObject();
                JsonData v;
                // A missing key gives null here, where LitJson's indexer looks the key up directly
                // and throws KeyNotFoundException.
                return obj.TryGetValue(prop_name, out v) ? v : null;
            }
            set
            {
                EnsureObject();
                if (!obj.ContainsKey(prop_name)) keys.Add(prop_name);
                obj[prop_name] = value;
            }
        }

        public JsonData this[int index]
        {
            get
            {
                if (type == JsonType.Object) return obj[keys[index]];
                EnsureArray();
                return array[index];
            }
            set
            {
                if (type == JsonType.Object) { obj[keys[index]] = value; return; }
                EnsureArray();
                array[index] = value;
            }
        }

        public string ToJson()
        {
            StringWriter sw = new StringWriter(CultureInfo.InvariantCulture);
            using (JsonTextWriter w = new JsonTextWriter(sw) { StringEscapeHandling = StringEscapeHandling.EscapeNonAscii }) Write(w);   // LitJson writes non-ASCII as \uXXXX
            return sw.ToString();
        }

        public override string ToString()
        {
            switch (type)
            {
                case JsonType.Object: return "JsonData object";
                case JsonType.Array: return "JsonData array";
                case JsonType.String: return (string)value;
                case JsonType.Boolean: return (bool)value ? "True" : "False";
                case JsonType.Double: return ((double)value).ToString(CultureInfo.InvariantCulture);
                case JsonType.Int:
                case JsonType.Long: return Convert.ToString(value, CultureInfo.InvariantCulture);
                default: return "Uninitialized JsonData";
            }
        }

        void EnsureObject()
        {
            if (type == JsonType.Object) return;
            if (type != JsonType.None) throw new InvalidOperationException("Instance of JsonData is not a dictionary");
            type = JsonType.Object;
            obj = new Dictionary<string, JsonData>();
            keys = new List<string>();
        }

        void EnsureArray()
        {
            if (type == JsonType.Array) return;
            if (type != JsonType.None) throw new InvalidOperationException("Instance of JsonData is not a list");
            type = JsonType.Array;
            array = new List<JsonData>();
        }

        internal void Write(JsonWriter w)
        {
            switch (type)
            {
                case JsonType.Object:
                    w.WriteStartObject();
                    foreach (string k in keys)
                    {
                        w.WritePropertyName(k);
                        if (obj[k] == null) w.WriteNull(); else obj[k].Write(w);
                    }
                    w.WriteEndObject();
                    break;
                case JsonType.Array:
                    w.WriteStartArray();
                    foreach (JsonData d in array) { if (d == null) w.WriteNull(); else d.Write(w); }
                    w.WriteEndArray();
                    break;
                case JsonType.None: w.WriteNull(); break;
                default: w.WriteValue(value); break;
            }
        }

        internal static JsonData ToJsonData(JToken t)
        {
            switch (t.Type)
            {
                case JTokenType.Object:
                    JsonData o = new JsonData();
                    o.EnsureObject();
                    foreach (JProperty p in ((JObject)t).Properties()) o[p.Name] = ToJsonData(p.Value);
                    return o;
                case JTokenType.Array:
                    JsonData a = new JsonData();
                    a.EnsureArray();
                    foreach (JToken item in (JArray)t) a.array.Add(ToJsonData(item));
                    return a;
                case JTokenType.Integer:
                    object v = ((JValue)t).Value;
                    if (v is long && (long)v >= int.MinValue && (long)v <= int.MaxValue) return new JsonData((int)(long)v);
                    if (v is long) return new JsonData((long)v);
                    return new JsonData(Convert.ToDouble(v, CultureInfo.InvariantCulture));
                case JTokenType.Float: return new JsonData(t.Value<double>());
                case JTokenType.String: return new JsonData(t.Value<string>());
                case JTokenType.Boolean: return new JsonData(t.Value<bool>());
                case JTokenType.Null: return null;
                default: return new JsonData(t.ToString());
            }
        }
    }

    public static class JsonMapper
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
        static readonly JsonSerializerSettings writeSettings = new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeNonAscii };

        public static JsonData ToObject(string json)
        {
            using (JsonTextReader r = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
                return JsonData.ToJsonData(JToken.ReadFrom(r));
        }

        public static T ToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        public static string ToJson(object obj)
        {
            JsonData d = obj as JsonData;
            if (d != null) return d.ToJson();
            if (obj == null) return "null";
            return JsonConvert.SerializeObject(obj, writeSettings);
        }
    }
}
