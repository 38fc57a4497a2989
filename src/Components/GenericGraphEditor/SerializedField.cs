using System;

namespace NORLAFEN.Components.GenericGraphEditor
{
    /// <summary>A field of a graph node's object as the graph stores it: its name, type and value, which may be an injected
    /// reference's ID, a parameter's ID, or the SerializedFields of a nested object.</summary>
    public class SerializedField
    {
        public string id;
        public Type type;
        public object value;
        public bool useInjection;
        public bool hasSubFields;
        public bool isParameterReference;
    }
}
