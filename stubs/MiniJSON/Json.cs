// Replacement for the MiniJSON helper over System.Text.Json: objects -> Dictionary<string, object>, arrays -> List<object>, numbers -> long or double.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        /// <summary>Null when the text is null or not valid JSON.</summary>
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                {
                    return Convert(doc.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        dict[p.Name] = Convert(p.Value);
                    }
                    return dict;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        list.Add(Convert(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    // Exponent forms such as 1e5 give a double here; MiniJSON parses any number
                    // without a '.' as long, so 1e5 gives 0 there.
                    long l;
                    if (e.TryGetInt64(out l))
                    {
                        return l;
                    }
                    return e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        public static string Serialize(object obj)
        {
            MemoryStream stream = new MemoryStream();
            JsonWriterOptions options = new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
            {
                Write(writer, obj);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        private static void Write(Utf8JsonWriter w, object value)
        {
            if (value == null)
            {
                w.WriteNullValue();
            }
            else if (value is string || value is char || value is Enum)
            {
                w.WriteStringValue(value.ToString());
            }
            else if (value is bool)
            {
                w.WriteBooleanValue((bool)value);
            }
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
            else if (value is IEnumerable)
            {
                w.WriteStartArray();
                foreach (object item in (IEnumerable)value)
                {
                    Write(w, item);
                }
                w.WriteEndArray();
            }
            else if (value is float || value is double || value is decimal)
            {
                double d = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
                // NaN and infinities become null here; MiniJSON writes their ToString("R") text,
                // which JSON has no literal for.
                if (double.IsNaN(d) || double.IsInfinity(d))
                {
                    w.WriteNullValue();
                }
                else
                {
                    string text = value is float ? ((float)value).ToString("R", CultureInfo.InvariantCulture)
                        : d.ToString("R", CultureInfo.InvariantCulture);
                    w.WriteRawValue(text, true);
                }
            }
            else if (value is sbyte || value is byte || value is short || value is ushort || value is int
                || value is uint || value is long)
            {
                w.WriteNumberValue(System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            else if (value is ulong)
            {
                w.WriteNumberValue((ulong)value);
            }
            else
            {
                w.WriteStringValue(value.ToString());
            }
        }
    }
}
