// Stands in for Windows.Data.Json.JsonObject of the Windows Runtime: a JSON object held by Newtonsoft.Json.
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Windows.Data.Json
{
    public sealed class JsonObject
    {
        private readonly JObject jObject;

        private JsonObject(JObject jObject)
        {
            this.jObject = jObject;
        }

        /// <summary>
        /// Throws when the text is not a JSON object. Strings stay strings (no date parsing).
        /// </summary>
        public static JsonObject Parse(string input)
        {
            using (var reader = new JsonTextReader(new StringReader(input)) { DateParseHandling = DateParseHandling.None })
            {
                return new JsonObject(JObject.Load(reader));
            }
        }

        public bool ContainsKey(string key)
        {
            return jObject.ContainsKey(key);
        }

        public double GetNamedNumber(string name)
        {
            return GetNamed(name, JTokenType.Integer, JTokenType.Float).Value<double>();
        }

        public string GetNamedString(string name)
        {
            return GetNamed(name, JTokenType.String).Value<string>();
        }

        public bool GetNamedBoolean(string name)
        {
            return GetNamed(name, JTokenType.Boolean).Value<bool>();
        }

        public JsonObject GetNamedObject(string name)
        {
            return new JsonObject((JObject)GetNamed(name, JTokenType.Object));
        }

        /// <summary>
        /// As in the Windows Runtime, a missing name or a value of another JSON type throws.
        /// </summary>
        private JToken GetNamed(string name, params JTokenType[] types)
        {
            JToken token = jObject[name];
            if (token == null || Array.IndexOf(types, token.Type) < 0)
            {
                throw new InvalidOperationException(string.Format("JSON value '{0}' is missing or not of type {1}", name, types[0]));
            }
            return token;
        }
    }
}
