using System;
using NORLAFEN.Components.GenericGraphEditor;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Components.Json;

namespace NORLAFEN.Components.VisualStateMachine.Schematic {
    /// <summary> Since SerializedField has a value of type System.Object it requires a custom serializer to encode it.
    /// When Serialized it will encode the type of each object into the json document, and when Deserialized it will decode the type.
    /// This allows it to support polymorphic serialization. </summary>
    public class SerializedFieldSerializer : JsonCustomSerializer {
        /// <summary> These references will be used when deserializing, by swapping string placeholders (IDs) to their value. </summary>
        private RuntimeReferenceCollection _injected = null;

        public SerializedFieldSerializer(RuntimeReferenceCollection injectedReferences) {
            _injected = injectedReferences;
        }

        /// <summary>
        /// Returns null for a field without a type. Otherwise it writes type, id, the three flags
        /// and the value into one dict.
        /// </summary>
        public override JsonDict Serialize(object obj, JsonContext context) {
            SerializedField field = (SerializedField)obj;
            if (field.type == null) return null;

            JsonDict type = (JsonDict)JsonApi.ReflectionSerializeDom(field.type, context);
            JsonDict json = new JsonDict();
            json.Add("type", type);
            json.Add("id", field.id);
            json.Add("useInjection", field.useInjection);
            json.Add("hasSubFields", field.hasSubFields);
            json.Add("isParameterReference", field.isParameterReference);

            Type valueType = field.type;
            if (field.hasSubFields) {
                valueType = typeof(SerializedField[]);
            }

            // Parameter references, primitives, strings and UnityEngine.Object values are written
            // as they are. Everything else goes through reflection with valueType, which is
            // SerializedField[] when the field has sub-fields.
            object val = null;
            if (field.isParameterReference || field.type.IsPrimitive || field.type == typeof(string) || ReflectionWrapper.IsDerivedOrEqual(field.type, typeof(UnityEngine.Object))) {
                // Don't stick this into DOM, just write it out if it's a parameter reference or primitive.
                val = field.value;
            } else {
                // Not a parameter reference/primitive.
                val = JsonApi.ReflectionSerializeDom(valueType, field.value, context);
            }

            json.Add("value", val);
            return json;
        }

        /// <summary>
        /// Fields with a null type are left out, so the list can be shorter than the input.
        /// </summary>
        public override JsonList SerializeList(object obj, JsonContext context) {
            System.Collections.Generic.IList<SerializedField> fields = (System.Collections.Generic.IList<SerializedField>)obj;
            JsonList list = new JsonList();
            foreach (SerializedField field in fields) {
                // Don't add empty fields.
                if (field.type != null) {
                    list.Add(Serialize(field, context));
                }
            }
            return list;
        }

        /// <summary>
        /// Reverses Serialize. A missing type is tolerated only for injected fields, whose type
        /// comes from the referenced runtime object. Other fields without a type yield null.
        /// </summary>
        public override object Deserialize(JsonDict json, JsonContext context) {
            SerializedField field = new SerializedField();
            field.id = json.GetString("id", string.Empty);

            JsonDict type = json.GetDict("type");
            field.type = JsonApi.ReflectionDeserializeDom<Type>(type, context);
            field.useInjection = json.GetBool("useInjection", false);
            field.hasSubFields = json.GetBool("hasSubFields", false);
            field.isParameterReference = json.GetBool("isParameterReference", false);

            if (field.type == null) {
                if (field.useInjection) {
                    // Injected RuntimeObject.
                    string id = json.GetString("value", string.Empty);
                    if (id != null) {
                        // An unknown ID leaves the type null, and DeserializeList then drops the
                        // field.
                        if (_injected.HasID(id)) {
                            field.value = id;
                            field.type = _injected.Get(id).GetType();
                        }
                    }
                    // In general it should not hurt to return a field that can't be parsed.
                    return field;
                } else {
                    return null;
                }
            }

            object value = null;
            json.TryGetValue("value", out value);

            Type valueType = field.type;
            // Parameter references and Unity objects are read back as strings, the IDs standing
            // for them.
            if (field.isParameterReference || ReflectionWrapper.IsDerivedOrEqual(field.type, typeof(UnityEngine.Object))) {
                valueType = typeof(string);
            } else if (field.hasSubFields) {
                valueType = typeof(SerializedField[]);
            }

            field.value = JsonApi.ReflectionDeserializeDom(valueType, value, context);
            return field;
        }

        /// <summary>
        /// Skips null entries and fields without a resolved type, so every returned field has a
        /// type.
        /// </summary>
        public override object DeserializeList(JsonList jsonList, JsonContext context) {
            System.Collections.Generic.List<SerializedField> fields = new System.Collections.Generic.List<SerializedField>();
            foreach (JsonDict json in jsonList) {
                if (json == null) continue;

                SerializedField field = (SerializedField)Deserialize(json, context);
                if (field != null && field.type != null) {
                    fields.Add(field);
                }
            }
            return fields.ToArray();
        }
    }
}
