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
		internal int _buildIndex;
		public string name => _name;
		public int buildIndex => _buildIndex;
		public bool isLoaded => true;
		public bool IsValid() => _name != null;
		public string path => "Assets/Scenes/" + _name + ".unity";
	}

	public static class SceneManager
	{
		/// <summary>Host side: the scenes of the build, in build order, each with the code that creates its objects.</summary>
		public static readonly List<(string name, Action build)> Scenes = new List<(string, Action)>();
		private static Scene s_active = new Scene { _name = "Main", _buildIndex = 0 };

		public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityEngine.Events.UnityAction<Scene> sceneUnloaded;
		public static int sceneCount => 1;
		public static int sceneCountInBuildSettings => Scenes.Count;
		public static Scene GetActiveScene() => s_active;

		public static void LoadScene(int sceneBuildIndex) => LoadScene(Scenes[sceneBuildIndex].name);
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
				var old = s_active;
				foreach (var go in EngineHost.AllGameObjects().Where(g => g.transform.parent == null && !g._dontDestroyOnLoad).ToArray())
					Object.DestroyImmediate(go);
				sceneUnloaded?.Invoke(old);
				s_active = new Scene { _name = sceneName, _buildIndex = index };
			}
			Scenes[index].build?.Invoke();
			sceneLoaded?.Invoke(s_active, mode);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			LoadScene(sceneName, mode);
			var op = new AsyncOperation();
			op.Complete();
			return op;
		}
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(Scenes[sceneBuildIndex].name);
	}
}
