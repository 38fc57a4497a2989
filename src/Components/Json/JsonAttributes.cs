using System;

namespace NORLAFEN.Components.Json
{
    /// <summary>Marks the field that identifies an object; a [JsonSerializeKeyOnly] reference to the object is written as this key.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class JsonKeyAttribute : Attribute
    {
    }

    /// <summary>The referenced object is written as its [JsonKey] and, on reading, resolved once the whole document is read.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class JsonSerializeKeyOnlyAttribute : Attribute
    {
    }

    /// <summary>The name of the field in the JSON document.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializedAsAttribute : Attribute
    {
        public readonly string Name;

        public SerializedAsAttribute(string name)
        {
            Name = name;
        }
    }
}
