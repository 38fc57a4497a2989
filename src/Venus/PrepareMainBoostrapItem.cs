/*
 * Resets UI navigation to the configured main screen during bootstrap when the backend
 * authentication item or the scene item reported a change; otherwise it succeeds at once. The
 * reset runs as a coroutine on the Bootstrap object. It loads the main screen's view config,
 * clears navigation and navigates to that screen, then marks a change and reports success.
 */
using System.Collections;
using NORLAFEN.Common;
using NORLAFEN.Components.Bootstraps;
using NORLAFEN.Components.UI;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Venus.Backend;
using UnityEngine;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// Resets navigation to the main screen when backend authentication has changed or the scene was loaded.
    /// </summary>
    [CreateAssetMenu(menuName = "Venus/Bootstrap/PrepareMain")]
    public class PrepareMainBoostrapItem : BootstrapItem
    {
        [SerializeField]
        private ViewConfigReference _mainScreenReference;

        [SerializeField]
        private SplashScreenSystem _splashScreenSystem;

        public override void Refresh(bool isHardRefresh)
        {
            base.Refresh(isHardRefresh);

            var needsReset = false;
            var backendItem = Bootstrap.GetBootstrapItem<BackendAuthenticateBootstrapItem>();
            // Both items are optional, and a missing one simply adds no reason to reset.
            if (backendItem != null)
            {
                needsReset |= backendItem.HasChanged;
            }
            var sceneItem = Bootstrap.GetBootstrapItem<EnsureInSceneBootstrapItem>();
            needsReset |= sceneItem != null && sceneItem.HasChanged;

            if (needsReset)
            {
                Bootstrap.StartCoroutine(DoResetToMainScreen());
                return;
            }

            OnSuccess.Invoke(this);
        }

        private IEnumerator DoResetToMainScreen()
        {
            var resource = new LoadAssetPromise<ViewConfig>
            {
                Reference = _mainScreenReference,
            }.HandleAndReturn(Bootstrap);
            yield return new WaitForPromise(resource);

            // A failed load reports an error and leaves navigation untouched.
            if (resource.Rejected)
            {
                OnError.Invoke(this, string.Format("Unable to load meta system, error: {0}", resource.Error));
                yield break;
            }

            // ClearAll runs first, so the main screen is opened after every earlier navigation
            // entry has been removed.
            UIManager.Instance.NavigationManager.ClearAll();
            UIManager.Instance.NavigationManager.NavigateTo(resource.Value);

            HasChanged = true;

            OnSuccess.Invoke(this);
        }
    }
}
