// The host's part of the engine stand-in; this is not Unity API. EngineHost is what the Unity player does around the
// game's scripts: it keeps the live objects, delivers the lifecycle messages (found by name, private ones too), runs
// coroutines, advances Time by a fixed step per frame and destroys objects at the end of the frame. The start and the
// tests call Frame()/Run(n); other stand-ins hook their per-frame work into FrameTick.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public partial class Component
	{
		internal bool _awake, _started, _enabledState;
	}

	public static class EngineHost
	{
		private static readonly List<GameObject> s_gameObjects = new List<GameObject>();
		private static readonly List<ScriptableObject> s_scriptables = new List<ScriptableObject>();
		private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		private static readonly List<(Object obj, float time)> s_destroyQueue = new List<(Object, float)>();
		private static readonly Dictionary<(Type, string), MethodInfo> s_messages = new Dictionary<(Type, string), MethodInfo>();
		private static string s_dataFolder;

		/// <summary>The fixed time step of one frame, in seconds.</summary>
		public static float FrameStep = 1f / 60f;
		/// <summary>Set by Quit; the start stops its loop.</summary>
		public static bool QuitRequested;
		/// <summary>Per-frame work of other stand-ins (tweens, audio, asset bundles, physics), run after Update.</summary>
		public static event Action FrameTick;
		/// <summary>Physics step, run after FixedUpdate.</summary>
		public static event Action PhysicsTick;
		/// <summary>Where the game's log goes (the start prints it).</summary>
		public static Action<string, LogType> LogSink = (message, type) => Console.WriteLine(type == LogType.Log ? message : $"[{type}] {message}");

		/// <summary>Folder of PlayerPrefs and Application.persistentDataPath; a test points it at its own folder.</summary>
		public static string DataFolder
		{
			get
			{
				if (s_dataFolder == null) DataFolder = Environment.GetEnvironmentVariable("VENUS_DATA") ?? Path.Combine(Path.GetTempPath(), "venus-data");
				return s_dataFolder;
			}
			set { s_dataFolder = value; Directory.CreateDirectory(value); PlayerPrefs.Reload(); }
		}

		/// <summary>Runs n frames.</summary>
		public static void Run(int frames) { for (int i = 0; i < frames; i++) Frame(); }

		/// <summary>Runs frames until the condition holds or maxFrames have run; true when it holds.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames = 10000)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				Frame();
			}
			return condition();
		}

		/// <summary>One frame of the player loop.</summary>
		public static void Frame()
		{
			Time.Advance(FrameStep);
			// Behaviours added during the frame start next frame, so one list of this frame's behaviours serves every phase.
			var behaviours = Behaviours().ToArray();
			foreach (var b in behaviours)
				if (!b._started && b._awake && b.isActiveAndEnabled)
				{
					b._started = true;
					var result = Invoke(b, "Start", null);
					if (result is IEnumerator routine) StartCoroutine(b, routine);
				}
			foreach (var b in behaviours) if (b._started && b.isActiveAndEnabled) Invoke(b, "FixedUpdate", null);
			PhysicsTick?.Invoke();
			foreach (var b in behaviours) if (b._started && b.isActiveAndEnabled) Invoke(b, "Update", null);
			StepCoroutines(false);
			FrameTick?.Invoke();
			foreach (var b in behaviours) if (b._started && b.isActiveAndEnabled) Invoke(b, "LateUpdate", null);
			StepCoroutines(true);
			foreach (var entry in s_destroyQueue.ToArray())
				if (entry.time <= Time.time)
				{
					s_destroyQueue.Remove(entry);
					if (!entry.obj._destroyed) DestroyNow(entry.obj);
				}
		}

		/// <summary>
		/// The player quits (Application.Quit, or the device closes the game): once, every active behaviour gets
		/// OnApplicationQuit, as Unity sends it before the application ends.
		/// </summary>
		public static void Quit()
		{
			if (QuitRequested) return;
			QuitRequested = true;
			foreach (MonoBehaviour b in FindObjects(typeof(MonoBehaviour), false).ToArray()) Invoke(b, "OnApplicationQuit", null);
		}

		/// <summary>Destroys every object, clears the coroutines and resets Time: a new, empty scene.</summary>
		public static void Reset()
		{
			QuitRequested = false;
			// The newest first: what the scene built last goes before the systems it leans on.
			foreach (var go in s_gameObjects.ToArray().Reverse()) if (!go._destroyed && go.transform.parent == null) DestroyNow(go);
			foreach (var so in s_scriptables.ToArray()) if (!so._destroyed) DestroyNow(so);
			s_gameObjects.Clear();
			s_scriptables.Clear();
			s_coroutines.Clear();
			s_destroyQueue.Clear();
			Time.Reset();
		}

		/// <summary>Marks a GameObject as a prefab asset: it is not in the scene, gets no messages and is only instantiated.</summary>
		public static GameObject MakePrefab(GameObject go)
		{
			go._isPrefabAsset = true;
			s_gameObjects.Remove(go);
			return go;
		}

		// --------------------------------------------------------------------
		internal static void Register(Object obj)
		{
			if (obj is GameObject go) s_gameObjects.Add(go);
			else if (obj is ScriptableObject so) s_scriptables.Add(so);
		}

		internal static IEnumerable<GameObject> AllGameObjects() => s_gameObjects.Where(g => !g._destroyed && !IsAsset(g));

		internal static bool IsAsset(GameObject go) => go.transform.root.gameObject._isPrefabAsset;

		private static IEnumerable<MonoBehaviour> Behaviours() =>
			AllGameObjects().SelectMany(g => g._components.OfType<MonoBehaviour>());

		internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
		{
			if (typeof(ScriptableObject).IsAssignableFrom(type))
				return s_scriptables.Where(s => !s._destroyed && type.IsInstanceOfType(s)).Cast<Object>();
			if (type == typeof(GameObject))
				return AllGameObjects().Where(g => includeInactive || g.activeInHierarchy).Cast<Object>();
			return AllGameObjects().Where(g => includeInactive || g.activeInHierarchy)
				.SelectMany(g => g._components).Where(c => !c._destroyed && type.IsInstanceOfType(c)
					&& (includeInactive || !(c is Behaviour b) || b.enabled)).Cast<Object>();
		}

		// --------------------------------------------------------------------
		// Lifecycle
		internal static void Awaken(Component c)
		{
			if (c._awake || c._destroyed || IsAsset(c.gameObject)) return;
			c._awake = true;
			Invoke(c, "Awake", null);
			if (c is Behaviour b && b.enabled && b.gameObject.activeInHierarchy && !c._destroyed) Enable(c);
		}

		private static void Enable(Component c)
		{
			if (c._enabledState) return;
			c._enabledState = true;
			Invoke(c, "OnEnable", null);
		}

		private static void Disable(Component c)
		{
			if (!c._enabledState) return;
			c._enabledState = false;
			Invoke(c, "OnDisable", null);
		}

		internal static void OnHierarchyActiveChanged(GameObject go, bool active)
		{
			if (IsAsset(go)) return;
			if (active)
			{
				if (!go.activeInHierarchy) return;
				foreach (var c in go._components.ToArray())
				{
					if (!c._awake) Awaken(c);
					else if (c is Behaviour b && b.enabled) Enable(c);
				}
				foreach (Transform child in go.transform._children.ToArray())
					if (child.gameObject.activeSelf) OnHierarchyActiveChanged(child.gameObject, true);
			}
			else
			{
				foreach (var c in go._components.ToArray())
				{
					Disable(c);
					if (c is MonoBehaviour mb) StopCoroutines(mb, _ => true);
				}
				foreach (Transform child in go.transform._children.ToArray())
					if (child.gameObject.activeSelf) OnHierarchyActiveChanged(child.gameObject, false);
			}
		}

		internal static void OnEnabledChanged(Behaviour b, bool enabled)
		{
			if (!b._awake || b._gameObject == null || !b._gameObject.activeInHierarchy) return;
			if (enabled) Enable(b); else Disable(b);
		}

		internal static void ScheduleDestroy(Object obj, float delay) => s_destroyQueue.Add((obj, Time.time + delay));

		internal static void DestroyNow(Object obj)
		{
			if (obj._destroyed) return;
			switch (obj)
			{
				case GameObject go:
					foreach (Transform child in go.transform._children.ToArray()) DestroyNow(child.gameObject);
					foreach (var c in go._components.ToArray().Reverse())
					{
						Disable(c);
						if (c is MonoBehaviour mb) StopCoroutines(mb, _ => true);
					}
					foreach (var c in go._components.ToArray().Reverse())
					{
						if (c._awake) Invoke(c, "OnDestroy", null);
						c._destroyed = true;
					}
					go.transform._parent?._children.Remove(go.transform);
					go._destroyed = true;
					s_gameObjects.Remove(go);
					break;
				case Transform t:
					Debug.LogError("Can't destroy Transform component of '" + t.name + "'.");
					break;
				case Component c:
					Disable(c);
					if (c is MonoBehaviour m) StopCoroutines(m, _ => true);
					if (c._awake) Invoke(c, "OnDestroy", null);
					c._destroyed = true;
					c._gameObject._components.Remove(c);
					break;
				case ScriptableObject so:
					Invoke(so, "OnDisable", null);
					Invoke(so, "OnDestroy", null);
					so._destroyed = true;
					s_scriptables.Remove(so);
					break;
				default:
					obj._destroyed = true;
					break;
			}
		}

		// --------------------------------------------------------------------
		// Messages
		internal static MethodInfo FindMessage(Type type, string name)
		{
			if (s_messages.TryGetValue((type, name), out var m)) return m;
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
			{
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsAbstract);
				if (m != null) break;
			}
			s_messages[(type, name)] = m;
			return m;
		}

		internal static void SendMessage(Object target, string name, object arg) => Invoke(target, name, arg);

		/// <summary>Delivers a message by name as Unity does; an exception is logged, as Unity does.</summary>
		public static object Invoke(Object target, string name, object arg)
		{
			var m = FindMessage(target.GetType(), name);
			if (m == null) return null;
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		// --------------------------------------------------------------------
		// Coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine(owner, routine);
			Step(c);
			// Its GameObject deactivated during the first step stops it too.
			if (!c.Done && !owner.gameObject.activeInHierarchy) c.Done = true;
			if (!c.Done) s_coroutines.Add(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			foreach (var c in s_coroutines.Where(c => c.Owner == (object)owner && match(c)).ToArray())
			{
				c.Done = true;
				s_coroutines.Remove(c);
			}
		}

		private static void StepCoroutines(bool endOfFrame)
		{
			foreach (var c in s_coroutines.ToArray())
			{
				if (c.Done || c.EndOfFrame != endOfFrame || !c.IsReady()) continue;
				Step(c);
			}
			s_coroutines.RemoveAll(c => c.Done);
		}

		private static void Step(Coroutine c)
		{
			c.LastFrame = Time.frameCount;
			c.EndOfFrame = false;
			c.WaitCoroutine = null;
			c.WaitOperation = null;
			c.ResumeAt = 0f;
			while (!c.Done)
			{
				if (c.Stack.Count == 0) { c.Done = true; return; }
				var top = c.Stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					c.Done = true;
					return;
				}
				if (c.Done) return;
				if (!moved) { c.Stack.Pop(); continue; }
				switch (top.Current)
				{
					case null: return;
					case WaitForSeconds w: c.ResumeAt = Time.time + w.Seconds; return;
					case WaitForEndOfFrame _: c.EndOfFrame = true; return;
					case Coroutine other: if (other.Done) continue; c.WaitCoroutine = other; return;
					case AsyncOperation op: if (op.isDone) continue; c.WaitOperation = op; return;
					case IEnumerator nested: c.Stack.Push(nested); continue;
					default: return;
				}
			}
		}
	}
}
