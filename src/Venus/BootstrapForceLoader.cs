/*
 * Sends play to the bootstrap scene whenever this component is enabled and no Bootstrap singleton
 * exists yet. A scene that is opened directly therefore still goes through the bootstrap first.
 */
using NORLAFEN.Components.Bootstraps;
using NORLAFEN.Components.Logging;
using NORLAFEN.Components.Utilities;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// Forces a Bootstrap if it wasn't loaded from the Bootstrap scene
    /// </summary>
    public class BootstrapForceLoader : MonoBehaviour
    {
        [SerializeField]
        private string _bootstrapSceneName = "Bootstrap";

        public void OnEnable()
        {
            if (SingletonMonoBehaviour<Bootstrap>.IsInstantiated())
            {
                Log.Bootstrap.LogFormat("Bootstrap is already instansiated, will no change scene!");
                return;
            }

            Log.Bootstrap.LogFormat("Must bootstrap first, changing scene to: {0}", _bootstrapSceneName);
            // Loading by name requires the scene to be in the build settings.
            SceneManager.LoadScene(_bootstrapSceneName);
        }
    }
}
