/*
 * Makes sure the configured scene is loaded from its asset bundle during bootstrap, unless the
 * active scene is on an ignore list. The load runs as a coroutine on the Bootstrap object while
 * the splash screen shows progress. Success is reported only once loading is done, and a load
 * marks a change that the main-screen item reads to reset navigation. Errors are logged through a
 * listener added at initialize.
 */
using System;
using System.Collections;
using NORLAFEN.Components.AssetBundleSystem;
using NORLAFEN.Components.Bootstraps;
using NORLAFEN.Components.Logging;
using NORLAFEN.Components.Utilities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace NORLAFEN.Venus
{
    [Serializable]
    [CreateAssetMenu(menuName = "Venus/Bootstrap/EnsureInSceneBootstrapItem")]
    public class EnsureInSceneBootstrapItem : BootstrapItem
    {
        [SerializeField]
        private string _sceneBundleName;

        [SerializeField]
        private string _sceneName;

        [SerializeField]
        [Tooltip("Don't load the scene when active scene is one from this list")]
        private string[] _ignoredScenes;

        [SerializeField]
        private SplashScreenSystem _splashScreenSystem;

        public override void Initialize(Bootstrap bootstrap)
        {
            base.Initialize(bootstrap);

            OnError.AddListener(LogOnError);
        }

        public override void Refresh(bool isHardRefresh)
        {
            base.Refresh(isHardRefresh);

            if (string.Equals(_sceneName, string.Empty))
            {
                OnError.Invoke(this, "EnsureInSceneBootstrapItem has a empty scene name, please check configuration");
                return;
            }

            var activeSceneName = SceneManager.GetActiveScene().name;
            // Success is deferred: the coroutine invokes OnSuccess when the load finishes, so this
            // branch returns without reporting anything yet. In an ignored scene the item succeeds
            // at once without marking a change.
            if (!_ignoredScenes.ContainsElement(activeSceneName))
            {
                // A ScriptableObject cannot run coroutines, so the Bootstrap MonoBehaviour hosts
                // this one.
                Bootstrap.StartCoroutine(DoLoadScene());
                return;
            }

            OnSuccess.Invoke(this);
        }

        private IEnumerator DoLoadScene()
        {
            AbsRequest progress = Abs.Instance.LoadLevelAsync(_sceneBundleName, _sceneName, false);
            _splashScreenSystem.ProgressEnabled = true;
            _splashScreenSystem.Show();
            _splashScreenSystem.SetDescription("Loading scene");
            // Wait for scene to load
            while (!progress.IsDone())
            {
                // The progress value is copied to the splash screen once per frame until the
                // request is done.
                _splashScreenSystem.Progress = progress.Progress;
                yield return null;
            }

            HasChanged = true;

            OnSuccess.Invoke(this);
        }

        private void LogOnError(BootstrapItem item, string message)
        {
            Log.Bootstrap.LogErrorFormat(message);
        }
    }
}
