// Stands in for MiniJSON (the small JSON reader/writer bundled with Unity projects).
// Handed on to System.Text.Json; objects come back as Dictionary<string,object>, arrays as
// List<object>, integers as long, other numbers as double, plus bool, string and null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        /// <summary>Parses a JSON string; null for null or malformed input, as MiniJSON does.</summary>
        public static object Deserialize(string json)
        {
            if (json == null)
                return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                {
                    return ToObject(doc.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>Writes IDictionary, IList, string, bool, numbers and null; any other object as its ToString.</summary>
        public static string Serialize(object obj)
        {
            MemoryStream stream = new MemoryStream();
            JsonWriterOptions options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
            {
                Write(writer, obj);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        static object ToObject(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject())
                        dict[p.Name] = ToObject(p.Value);
                    return dict;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray())
                        list.Add(ToObject(item));
                    return list;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    string raw = e.GetRawText();
                    long l;
                    // An integer too big for long, or one written with an exponent, comes back as
                    // double here; MiniJSON's own parser reads any number without a point as long,
                    // and gives 0 when that fails.
                    if (raw.IndexOfAny(new char[] { '.', 'e', 'E' }) < 0 && e.TryGetInt64(out l))
                        return l;
                    return e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        static void Write(Utf8JsonWriter w, object value)
        {
            if (value == null)
                w.WriteNullValue();
            else if (value is string)
                w.WriteStringValue((string)value);
            else if (value is bool)
                w.WriteBooleanValue((bool)value);
            else if (value is IDictionary)
            {
                w.WriteStartObject();
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    w.WritePropertyName(entry.Key.ToString());
                    Write(w, entry.Value);
                }
                w.WriteEndObject();
            }
            else if (value is IList)
            {
                w.WriteStartArray();
                foreach (object item in (IList)value)
                    Write(w, item);
                w.WriteEndArray();
            }
            else if (value is char)
                w.WriteStringValue(value.ToString());
            else if (value is float || value is double || value is decimal)
            {
                double d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                // NaN and infinities are written as null here, where MiniJSON writes their text,
                // such as NaN, which is not valid JSON.
                if (double.IsNaN(d) || double.IsInfinity(d))
                    w.WriteNullValue();
                else if (value is float)
                    w.WriteNumberValue((float)value);
                else
                    w.WriteNumberValue(d);
            }
            else if (value is sbyte || value is byte || value is short || value is ushort || value is int
                     || value is uint || value is long)
                w.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            else if (value is ulong)
                w.WriteNumberValue((ulong)value);
            else
                w.WriteStringValue(value.ToString());
        }
    }
}
