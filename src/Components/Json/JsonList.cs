using System.Collections.Generic;

namespace NORLAFEN.Components.Json
{
    /// <summary>A JSON array: its items are strings, numbers, bools, null, JsonDicts and JsonLists.</summary>
    public class JsonList : List<object>
    {
        public JsonDict GetDict(int index)
        {
            return this[index] as JsonDict;
        }
    }
}
