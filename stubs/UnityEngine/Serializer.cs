// Stand-in for what Unity's serializer does to the game's objects: a new component or ScriptableObject gets its null
// serializable fields filled (UnityEvents, [Serializable] classes, arrays, lists, strings), and Instantiate copies a
// hierarchy's serializable fields, pointing references inside the copied hierarchy at the copies (prefabs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Serializer
	{
		private const int MaxDepth = 8;
		private static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

		internal static FieldInfo[] SerializableFields(Type type)
		{
			if (s_fields.TryGetValue(type, out var fields)) return fields;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					list.Add(f);
				}
			// Unity's own serializable classes declare their fields in the stand-in's assembly.
			if (list.Count == 0 && type.Assembly == typeof(Object).Assembly && !typeof(Object).IsAssignableFrom(type))
				list.AddRange(type.GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => !f.IsInitOnly));
			return s_fields[type] = list.ToArray();
		}

		private static bool IsSerializableClass(Type t) =>
			t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && !t.IsArray
			&& (t.IsDefined(typeof(SerializableAttribute), false) || typeof(Events.UnityEventBase).IsAssignableFrom(t)) && !t.ContainsGenericParameters
			&& !typeof(Delegate).IsAssignableFrom(t) && !(t.IsGenericType && t.GetGenericTypeDefinition() != typeof(List<>) && typeof(IDictionary).IsAssignableFrom(t));

		private static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

		/// <summary>Fills the null serializable fields of obj, and of the serializable objects it holds.</summary>
		internal static void FillNullFields(object obj, int depth = 0)
		{
			if (obj == null || depth > MaxDepth) return;
			foreach (var f in SerializableFields(obj.GetType()))
			{
				Type ft = f.FieldType;
				object value = f.GetValue(obj);
				if (value == null)
				{
					if (ft == typeof(string)) value = "";
					else if (ft.IsArray && ft.GetArrayRank() == 1) value = Array.CreateInstance(ft.GetElementType(), 0);
					else if (IsList(ft)) value = Activator.CreateInstance(ft);
					else if (IsSerializableClass(ft) && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
						value = Activator.CreateInstance(ft, true);
					else continue;
					f.SetValue(obj, value);
				}
				if (IsSerializableClass(ft) && !(value is Events.UnityEventBase)) FillNullFields(value, depth + 1);
				else if (value is IList list && !(value is string))
				{
					Type et = ft.IsArray ? ft.GetElementType() : IsList(ft) ? ft.GetGenericArguments()[0] : null;
					if (et != null && IsSerializableClass(et) && !typeof(Events.UnityEventBase).IsAssignableFrom(et))
						foreach (var item in list) FillNullFields(item, depth + 1);
				}
			}
		}

		// --------------------------------------------------------------------
		internal static Object Instantiate(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays)
		{
			if (ReferenceEquals(original, null) || original._destroyed)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
			if (sourceGo == null)
			{
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				copy.name = original.name + "(Clone)";
				CopyFields(original, copy, new Dictionary<Object, Object>(), 0);
				EngineHost.Register(copy);
				if (copy is ScriptableObject)
				{
					EngineHost.Invoke(copy, "Awake", null);
					EngineHost.Invoke(copy, "OnEnable", null);
				}
				return copy;
			}

			var map = new Dictionary<Object, Object>();
			GameObject root = CloneHierarchy(sourceGo, map);
			root.name = sourceGo.name + "(Clone)";
			foreach (var pair in map.ToArray())
				if (pair.Key is Component src && !(src is Transform))
					CopyFields(src, pair.Value, map, 0);
			foreach (var pair in map)
				if (pair.Value is Component c) FillNullFields(c);

			root.transform.SetParent(parent, false);
			if (position.HasValue)
			{
				root.transform.position = position.Value;
				root.transform.rotation = rotation.Value;
			}
			else if (parent != null && worldPositionStays)
			{
				root.transform.position = sourceGo.transform.position;
				root.transform.rotation = sourceGo.transform.rotation;
			}
			if (sourceGo.activeSelf) root.SetActive(true);
			return map[original];
		}

		private static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name);
			if (source.transform is RectTransform rect) ((RectTransform)go.UseTransformOf(rect.GetType())).CopyRect(rect);
			go.SetActive(false);
			go.layer = source.layer;
			go.tag = source.tag;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (var c in source._components)
			{
				if (c is Transform || c._destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy._gameObject = go;
				go._components.Add(copy);
				EngineHost.Register(copy);
				if (c is Behaviour b && !b.enabled) ((Behaviour)copy).enabled = false;
				map[c] = copy;
			}
			foreach (Transform child in source.transform._children)
			{
				var childCopy = CloneHierarchy(child.gameObject, map);
				childCopy.transform._parent = go.transform;
				go.transform._children.Add(childCopy.transform);
				if (child.gameObject.activeSelf) childCopy.SetActive(true);
			}
			return go;
		}

		private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
		{
			foreach (var f in SerializableFields(source.GetType()))
				f.SetValue(target, CloneValue(f.GetValue(source), f.FieldType, map, depth));
		}

		private static object CloneValue(object value, Type declared, Dictionary<Object, Object> map, int depth)
		{
			switch (value)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
				case string _: return value;
				case Events.UnityEventBase _: return Activator.CreateInstance(value.GetType(), true);
				case Array array:
				{
					var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
					for (int i = 0; i < array.Length; i++) copy.SetValue(CloneValue(array.GetValue(i), array.GetType().GetElementType(), map, depth + 1), i);
					return copy;
				}
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || depth > MaxDepth) return value;
			if (IsList(t))
			{
				var copy = (IList)Activator.CreateInstance(t);
				foreach (var item in (IList)value) copy.Add(CloneValue(item, t.GetGenericArguments()[0], map, depth + 1));
				return copy;
			}
			// A struct of the game's is copied field by field too: its references into the hierarchy point at the copies.
			if (t.IsValueType ? !t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(Object).Assembly : !IsSerializableClass(t)) return value;
			var clone = RuntimeHelpers.GetUninitializedObject(t);
			foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				f.SetValue(clone, SerializableFields(t).Contains(f) ? CloneValue(f.GetValue(value), f.FieldType, map, depth + 1) : f.GetValue(value));
			return clone;
		}
	}
}
