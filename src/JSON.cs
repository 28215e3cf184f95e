using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Kingdee.BOS.JSON
{
    /// <summary>
    /// A JSON object: its members by name. ToString gives its JSON text.
    /// </summary>
    public class JSONObject : Dictionary<string, object>
    {
        /// <summary>
        /// Gives false and defaultValue when the key is missing. Otherwise gives true and the
        /// stored value converted to T; a stored null gives T's default.
        /// </summary>
        public bool TryGetValue<T>(string key, T defaultValue, out T value)
        {
            object stored;
            if (!TryGetValue(key, out stored))
            {
                value = defaultValue;
                return false;
            }
            value = stored == null ? default(T) : (T)Convert.ChangeType(stored, typeof(T), CultureInfo.InvariantCulture);
            return true;
        }

        /// <summary>
        /// The member as a whole number; 0 when it is missing or null.
        /// </summary>
        public int GetInt(string key)
        {
            int value;
            TryGetValue(key, 0, out value);
            return value;
        }

        /// <summary>
        /// The member as text; null when it is missing or null.
        /// </summary>
        public string GetString(string key)
        {
            string value;
            TryGetValue(key, null, out value);
            return value;
        }

        public static JSONObject Parse(string json)
        {
            return (JSONObject)JSONReader.Read(json);
        }

        public override string ToString()
        {
            return KDObjectConverter.SerializeObject(this);
        }
    }

    /// <summary>
    /// A JSON array. ToString gives its JSON text.
    /// </summary>
    public class JSONArray : List<object>
    {
        public static JSONArray Parse(string json)
        {
            return (JSONArray)JSONReader.Read(json);
        }

        public override string ToString()
        {
            return KDObjectConverter.SerializeObject(this);
        }
    }

    public static class KDObjectConverter
    {
        public static string SerializeObject(object value)
        {
            return JsonConvert.SerializeObject(value);
        }
    }

    /// <summary>
    /// Turns JSON text into JSONObject, JSONArray and plain values. Whole numbers that fit are
    /// int, other numbers decimal; text is never read as a date.
    /// </summary>
    internal static class JSONReader
    {
        internal static object Read(string json)
        {
            JsonTextReader reader = new JsonTextReader(new StringReader(json));
            reader.DateParseHandling = DateParseHandling.None;
            reader.FloatParseHandling = FloatParseHandling.Decimal;
            return ToObject(JToken.ReadFrom(reader));
        }

        private static object ToObject(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    JSONObject jsonObject = new JSONObject();
                    foreach (JProperty property in ((JObject)token).Properties())
                    {
                        jsonObject[property.Name] = ToObject(property.Value);
                    }
                    return jsonObject;
                case JTokenType.Array:
                    JSONArray jsonArray = new JSONArray();
                    foreach (JToken item in token)
                    {
                        jsonArray.Add(ToObject(item));
                    }
                    return jsonArray;
                case JTokenType.Integer:
                    decimal number = (decimal)token;
                    if (number >= int.MinValue && number <= int.MaxValue)
                    {
                        return (int)number;
                    }
                    return number;
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
