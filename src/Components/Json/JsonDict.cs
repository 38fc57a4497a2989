using System.Collections.Generic;

namespace NORLAFEN.Components.Json
{
    /// <summary>A JSON object: its values are strings, numbers, bools, null, JsonDicts and JsonLists.</summary>
    public class JsonDict : Dictionary<string, object>
    {
        public string GetString(string key, string defaultValue)
        {
            object value;
            return TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public bool GetBool(string key, bool defaultValue)
        {
            object value;
            return TryGetValue(key, out value) && value is bool ? (bool)value : defaultValue;
        }

        public JsonDict GetDict(string key)
        {
            object value;
            return TryGetValue(key, out value) ? value as JsonDict : null;
        }

        public JsonList GetList(string key)
        {
            object value;
            return TryGetValue(key, out value) ? value as JsonList : null;
        }
    }
}
