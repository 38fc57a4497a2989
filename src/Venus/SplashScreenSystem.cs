/*
 * Tracks splash-screen progress and description and forwards them to whichever splash UI
 * registered itself last. Values set while no UI is registered are stored but not sent, and
 * RegisterActiveUI only keeps the reference and pushes nothing. Show navigates to the splash view
 * unless it is already the current view.
 */
using NORLAFEN.Common;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Components.UI;
using UnityEngine;

namespace NORLAFEN.Venus
{
    [CreateAssetMenu(menuName = "Venus/Systems/UI/SplashScreenSystem")]
    public class SplashScreenSystem : NORLAFEN.Common.ScriptableObjectSystem
    {
        [SerializeField] ViewConfig _splashScreen = null;
        [SerializeField] ViewConfig _mainScreen = null;

        private SplashScreenUI _activeUI;

        private bool _progressEnabled;
        private float _progress;

        private void OnEnable()
        {
            // These are reset each time the asset is enabled, so state from an earlier load does
            // not carry over.
            _progress = 0f;
            _progressEnabled = false;
        }

        public bool ProgressEnabled
        {
            get
            {
                return _progressEnabled;
            }

            set
            {
                _progressEnabled = value;

                if (_activeUI != null)
                {
                    _activeUI.ProgressEnabled = value;
                }
            }
        }

        public void RegisterActiveUI(SplashScreenUI ui)
        {
            _activeUI = ui;
        }

        public void Show()
        {
            // Skips navigating to the splash view a second time when it is already shown.
            if (SingletonMonoBehaviour<UIManager>.Instance.NavigationManager.CurrentView != _splashScreen)
            {
                _splashScreen.NavigateToHere();
            }
        }

        public void SetDescription(string description)
        {
            if (_activeUI != null)
            {
                _activeUI.SetDescription(description);
            }
        }

        public float Progress
        {
            get
            {
                return _progress;
            }

            set
            {
                _progress = value;

                if (_activeUI != null)
                {
                    _activeUI.UpdateProgress(_progress);
                }
            }
        }
    }
}
