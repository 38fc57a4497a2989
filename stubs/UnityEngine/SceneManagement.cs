// Stand-in for UnityEngine.SceneManagement: one active scene; LoadScene destroys what was not kept with
// DontDestroyOnLoad and runs the builder the start registered for that scene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal string _name;
		public string name => _name;
	}

	public static class SceneManager
	{
		/// <summary>Host side: the scenes of the build, in build order, each with the code that creates its objects.</summary>
		public static readonly List<(string name, Action build)> Scenes = new List<(string, Action)>();
		private static Scene s_active = new Scene { _name = "Main" };

		public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static Scene GetActiveScene() => s_active;

		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			int index = Scenes.FindIndex(s => s.name == sceneName);
			if (index < 0)
			{
				Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (mode == LoadSceneMode.Single)
			{
				foreach (var go in EngineHost.AllGameObjects().Where(g => g.transform.parent == null && !g._dontDestroyOnLoad).ToArray())
					Object.DestroyImmediate(go);
				s_active = new Scene { _name = sceneName };
			}
			Scenes[index].build?.Invoke();
			sceneLoaded?.Invoke(s_active, mode);
		}
	}
}
