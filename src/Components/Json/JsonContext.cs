using System;
using System.Collections.Generic;
using System.Reflection;

namespace NORLAFEN.Components.Json
{
    /// <summary>The custom serializers of one write or read, and the [JsonSerializeKeyOnly] references a read resolves at its end.</summary>
    public class JsonContext
    {
        public readonly JsonCustomSerializerCollection CustomSerializers = new JsonCustomSerializerCollection();

        internal int Depth;
        private readonly List<KeyValuePair<string, object>> _keyedObjects = new List<KeyValuePair<string, object>>();
        private readonly List<KeyReference> _keyReferences = new List<KeyReference>();

        private struct KeyReference
        {
            public object Target;
            public FieldInfo Field;
            public string Key;
        }

        internal void AddKeyedObject(string key, object obj)
        {
            _keyedObjects.Add(new KeyValuePair<string, object>(key, obj));
        }

        internal void AddKeyReference(object target, FieldInfo field, string key)
        {
            _keyReferences.Add(new KeyReference { Target = target, Field = field, Key = key });
        }

        internal void ResolveKeyReferences()
        {
            foreach (KeyReference reference in _keyReferences)
            {
                KeyValuePair<string, object> match = _keyedObjects.Find(k => k.Key == reference.Key && reference.Field.FieldType.IsInstanceOfType(k.Value));
                reference.Field.SetValue(reference.Target, match.Value);
            }
            _keyReferences.Clear();
            _keyedObjects.Clear();
        }
    }

    public class JsonCustomSerializerCollection
    {
        private readonly List<KeyValuePair<Type, JsonCustomSerializer>> _serializers = new List<KeyValuePair<Type, JsonCustomSerializer>>();

        public void AddSerializer(Type type, JsonCustomSerializer serializer)
        {
            _serializers.Add(new KeyValuePair<Type, JsonCustomSerializer>(type, serializer));
        }

        /// <summary>The first serializer registered for the type or for one it is assignable to (a base class, an interface, an array of those).</summary>
        internal JsonCustomSerializer Find(Type type, out Type registeredType)
        {
            KeyValuePair<Type, JsonCustomSerializer> entry = _serializers.Find(s => s.Key.IsAssignableFrom(type));
            registeredType = entry.Key;
            return entry.Value;
        }
    }
}
