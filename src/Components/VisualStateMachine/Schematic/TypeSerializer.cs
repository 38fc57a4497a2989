/*
 * Converts System.Type values to and from JSON dictionaries holding the assembly's short name, the
 * type's full name and a list of generic type arguments. The arguments are serialized the same
 * way, so closed generic types round-trip recursively.
 */
using NORLAFEN.Components.Json;
using NORLAFEN.Components.Utilities;
using System;

namespace NORLAFEN.Components.VisualStateMachine.Schematic {
	public class TypeSerializer : JsonCustomSerializer {
		public override JsonDict Serialize(object obj, JsonContext context) {
			var type = obj as Type;

			string assembly = type.Assembly.GetName().Name;
			string typeName = type.FullName;
			JsonList subTypes = new JsonList();

			if (type.IsGenericType) {
				Type[] typeArguments = type.GetGenericArguments();
				subTypes = (JsonList) JsonApi.ReflectionSerializeDom<Type[]>(typeArguments, context);
				// For List<int>, FullName begins with "System.Collections.Generic.List`1[[", so
				// the stored name becomes "System.Collections.Generic.List`1" and int goes into
				// subTypes.
				typeName = type.FullName.Substring(0, type.FullName.IndexOf('['));
			}

			var json = new JsonDict();
			json.Add("assembly", assembly);
			json.Add("name", typeName);
			json.Add("subTypes", subTypes);
			return json;
		}

		public override object Deserialize(JsonDict json, JsonContext context) {
			var assembly = json.GetString("assembly", string.Empty);
			var typeName = json.GetString("name", string.Empty);

			// A type that cannot be resolved throws StateMachineInstantiationException instead of
			// returning null.
			Type type = AssemblyHelper.GetTypeOrNull(typeName, assembly);
			if (type == null) {
				throw new StateMachineInstantiationException(string.Format("Could not retrieve type \"{0}\"", typeName));
			}

			var subTypesJson = json.GetList("subTypes");
			if (subTypesJson.Count > 0) {
				//this means our type is a generic with type arguments
				Type[] typeArguments = new Type[subTypesJson.Count];
				for (int i = 0; i < subTypesJson.Count; ++i) {
					typeArguments[i] = JsonApi.ReflectionDeserializeDom<Type>(subTypesJson.GetDict(i), context);
				}

				// The stored name resolves to the generic definition, which
				// GetGenericTypeDefinition returns unchanged. MakeGenericType then closes it with
				// the decoded arguments.
				Type openType = type.GetGenericTypeDefinition();
				Type closedType = openType.MakeGenericType(typeArguments);
				type = closedType;
			}

			return type;
		}
	}
}
