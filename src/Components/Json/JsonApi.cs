using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using NORLAFEN.Components.Logging;
using UnityEngine;

namespace NORLAFEN.Components.Json
{
    /// <summary>Maps objects to JSON and back by reflection, through a DOM of JsonDict, JsonList, strings, numbers and bools
    /// (a dictionary is an object by its keys' text, a DateTime its round-trip text).
    /// Public fields and [SerializeField] private ones are written, named by [SerializedAs] or else by the field's name;
    /// on reading, keys the type does not have are ignored and fields whose key is missing keep their default.</summary>
    public static class JsonApi
    {
        /// <summary>The JSON text of the object, or null if it cannot be written.</summary>
        public static string Serialize<T>(T obj)
        {
            try
            {
                return JsonSerializer.Serialize(ReflectionSerializeDom<T>(obj, new JsonContext()));
            }
            catch (Exception e)
            {
                Log.Json.LogErrorFormat("Could not serialize {0}: {1}", typeof(T).Name, e.Message);
                return null;
            }
        }

        public static T Deserialize<T>(string json)
        {
            return Deserialize<T>(json, new JsonContext());
        }

        /// <summary>The object read from the JSON text, or null (the default) if the text cannot be read as one.</summary>
        public static T Deserialize<T>(string json, JsonContext context)
        {
            try
            {
                using (JsonDocument document = JsonDocument.Parse(json))
                {
                    return (T)ReflectionDeserializeDom(typeof(T), ToDom(document.RootElement), context);
                }
            }
            catch (Exception e)
            {
                Log.Json.LogErrorFormat("Could not deserialize {0}: {1}", typeof(T).Name, e.Message);
                return default(T);
            }
        }

        public static object ReflectionSerializeDom<T>(T obj, JsonContext context)
        {
            return ReflectionSerializeDom(typeof(T), obj, context);
        }

        /// <summary>The DOM of the object; the type of the object itself decides how it is written.</summary>
        public static object ReflectionSerializeDom(Type type, object obj, JsonContext context)
        {
            if (obj == null || obj is string || obj is JsonDict || obj is JsonList || obj.GetType().IsPrimitive)
            {
                return obj;
            }
            if (obj is Enum)
            {
                return obj.ToString();
            }
            if (obj is DateTime)
            {
                return ((DateTime)obj).ToString("o", CultureInfo.InvariantCulture);
            }

            Type registeredType;
            JsonCustomSerializer serializer = context.CustomSerializers.Find(obj.GetType(), out registeredType);
            if (serializer != null)
            {
                return registeredType.IsArray ? (object)serializer.SerializeList(obj, context) : serializer.Serialize(obj, context);
            }

            if (obj is IDictionary)
            {
                JsonDict dict = new JsonDict();
                foreach (DictionaryEntry entry in (IDictionary)obj)
                {
                    dict.Add(entry.Key.ToString(), ReflectionSerializeDom(typeof(object), entry.Value, context));
                }
                return dict;
            }
            if (obj is Array)
            {
                JsonList list = new JsonList();
                foreach (object item in (Array)obj)
                {
                    list.Add(ReflectionSerializeDom(obj.GetType().GetElementType(), item, context));
                }
                return list;
            }
            return ReflectionSerializeFields(obj, context);
        }

        /// <summary>The object's serialized fields, without asking the custom serializers about the object itself.</summary>
        internal static JsonDict ReflectionSerializeFields(object obj, JsonContext context)
        {
            JsonDict json = new JsonDict();
            foreach (FieldInfo field in GetSerializedFields(obj.GetType()))
            {
                object value = field.GetValue(obj);
                if (field.IsDefined(typeof(JsonSerializeKeyOnlyAttribute), false))
                {
                    json.Add(GetName(field), value == null ? null : GetKeyField(value.GetType()).GetValue(value));
                }
                else
                {
                    json.Add(GetName(field), ReflectionSerializeDom(field.FieldType, value, context));
                }
            }
            return json;
        }

        public static T ReflectionDeserializeDom<T>(JsonDict json, JsonContext context)
        {
            return (T)ReflectionDeserializeDom(typeof(T), json, context);
        }

        /// <summary>An object of the type read from its DOM. When the outermost read ends, its key-only references are resolved.</summary>
        public static object ReflectionDeserializeDom(Type type, object dom, JsonContext context)
        {
            context.Depth++;
            object obj = ReadValue(type, dom, context);
            context.Depth--;
            if (context.Depth == 0)
            {
                context.ResolveKeyReferences();
            }
            return obj;
        }

        private static object ReadValue(Type type, object dom, JsonContext context)
        {
            if (dom == null)
            {
                return null;
            }

            Type registeredType;
            JsonCustomSerializer serializer = context.CustomSerializers.Find(type, out registeredType);
            if (serializer != null)
            {
                return registeredType.IsArray ? serializer.DeserializeList((JsonList)dom, context) : serializer.Deserialize((JsonDict)dom, context);
            }

            if (type == typeof(object) || type.IsInstanceOfType(dom))
            {
                return dom;
            }
            if (type.IsEnum)
            {
                return dom is string ? Enum.Parse(type, (string)dom) : Enum.ToObject(type, dom);
            }
            if (type == typeof(DateTime))
            {
                return DateTime.Parse((string)dom, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                Type[] types = type.GetGenericArguments();
                IDictionary dictionary = (IDictionary)Activator.CreateInstance(type);
                foreach (KeyValuePair<string, object> entry in (JsonDict)dom)
                {
                    dictionary.Add(ReadValue(types[0], entry.Key, context), ReadValue(types[1], entry.Value, context));
                }
                return dictionary;
            }
            if (type.IsPrimitive)
            {
                return Convert.ChangeType(dom, type, CultureInfo.InvariantCulture);
            }
            if (type.IsArray)
            {
                JsonList list = (JsonList)dom;
                Array array = Array.CreateInstance(type.GetElementType(), list.Count);
                for (int i = 0; i < list.Count; i++)
                {
                    array.SetValue(ReadValue(type.GetElementType(), list[i], context), i);
                }
                return array;
            }

            JsonDict json = (JsonDict)dom;
            object obj = Activator.CreateInstance(type, true);
            foreach (FieldInfo field in GetSerializedFields(type))
            {
                object value;
                if (!json.TryGetValue(GetName(field), out value))
                {
                    continue;
                }
                if (field.IsDefined(typeof(JsonSerializeKeyOnlyAttribute), false))
                {
                    context.AddKeyReference(obj, field, value as string);
                }
                else
                {
                    field.SetValue(obj, ReadValue(field.FieldType, value, context));
                }
            }

            FieldInfo keyField = GetKeyField(type);
            if (keyField != null)
            {
                context.AddKeyedObject(keyField.GetValue(obj) as string, obj);
            }
            return obj;
        }

        private static List<FieldInfo> GetSerializedFields(Type type)
        {
            List<FieldInfo> fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && !field.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        fields.Add(field);
                    }
                }
            }
            return fields;
        }

        private static FieldInfo GetKeyField(Type type)
        {
            return GetSerializedFields(type).Find(f => f.IsDefined(typeof(JsonKeyAttribute), false));
        }

        private static string GetName(FieldInfo field)
        {
            SerializedAsAttribute serializedAs = field.GetCustomAttribute<SerializedAsAttribute>();
            return serializedAs != null ? serializedAs.Name : field.Name;
        }

        private static object ToDom(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    JsonDict json = new JsonDict();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        json[property.Name] = ToDom(property.Value);
                    }
                    return json;
                case JsonValueKind.Array:
                    JsonList list = new JsonList();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        list.Add(ToDom(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long number;
                    return element.TryGetInt64(out number) ? (object)number : element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
