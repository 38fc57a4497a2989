/*
 * Stops the bootstrap when the manifest state is anything other than live, switching to the
 * retired-build scene and reporting an error; a live state lets the bootstrap continue. This reads
 * the manifest item's Manifest, so that item must be configured and must already hold a manifest,
 * because reading it earlier throws.
 */
using System;
using NORLAFEN.Components.Bootstraps;
using NORLAFEN.Components.Logging;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// Prevents execution of retired game version
    /// </summary>
    [Serializable]
    [CreateAssetMenu(menuName = "Venus/Bootstrap/RetiredBuildBootstrapItem")]
    public class RetiredBuildBootstrapItem : BootstrapItem
    {
        [SerializeField]
        private string _sceneNameRetiredBuild = "RetiredBuild";

        public override void Initialize(Bootstrap bootstrap)
        {
            base.Initialize(bootstrap);

            OnError.AddListener((item, message) =>
            {
                Log.Bootstrap.LogErrorFormat(message);
            });
        }

        public override void Refresh(bool isHardRefresh)
        {
            base.Refresh(isHardRefresh);

            var bootstrapItem = Bootstrap.GetBootstrapItem<ManifestBootstrapItem>();
            if (bootstrapItem == null)
            {
                OnError.Invoke(this, "Unable to check for retired build, no ManifestBootstrapItem was configured");
                return;
            }

            if (bootstrapItem.Manifest.State == Backend.ManifestState.Live)
            {
                OnSuccess.Invoke(this);
            }
            else
            {
                // The name check avoids reloading the retired scene when a later refresh happens
                // while it is already active.
                if (!string.Equals(SceneManager.GetActiveScene().name, _sceneNameRetiredBuild))
                {
                    SceneManager.LoadScene(_sceneNameRetiredBuild);
                }
                OnError.Invoke(this, "Build was retired, stopping bootstrap");
            }
        }
    }
}
