/*
 * Shows one shared overlay with a spinner, an optional message and an optional progress bar. The
 * prefab is instantiated on the first Show and reused afterwards. Each Show variant activates the
 * overlay, then switches each part on or off. Message and progress updates apply only while it is
 * showing and log a warning otherwise. Hide clears message and progress, then deactivates it.
 * DecorateWithSpinner shows the spinner until the promise calls its Then handler.
 */
using NORLAFEN.Common;
using TMPro;
using UnityEngine;

namespace NORLAFEN.Venus
{
    [CreateAssetMenu(menuName = "Venus/Systems/ThinkingOverlay")]
    public class ThinkingOverlaySystem : ScriptableObjectSystem
    {
        [SerializeField] private ThinkingOverlayUI _thinkingOverlayPrefab;

        private ThinkingOverlayUI _thinkingOverlayInstance;

        /// <summary>
        /// Uses activeSelf, so the overlay counts as showing when its own object is active,
        /// whatever its parents' state.
        /// </summary>
        public bool IsShowing => _thinkingOverlayInstance != null && _thinkingOverlayInstance.gameObject.activeSelf;

        public void ShowWithSpinner()
        {
            ValidateOverlayInstance();
            _thinkingOverlayInstance.gameObject.SetActive(true);
            SpinnerSetActive(true);
            MessageSetActive(false);
            ProgressBarSetActive(false);
        }

        public void ShowWithMessage(string message)
        {
            ValidateOverlayInstance();
            // Activation must come before UpdateMessage, which checks IsShowing; in the other
            // order the message is dropped with a warning.
            _thinkingOverlayInstance.gameObject.SetActive(true);
            SpinnerSetActive(true);
            MessageSetActive(true);
            UpdateMessage(message);
            ProgressBarSetActive(false);
        }

        public void ShowWithProgressBar()
        {
            ValidateOverlayInstance();
            _thinkingOverlayInstance.gameObject.SetActive(true);
            SpinnerSetActive(true);
            ProgressBarSetActive(true);
            UpdateProgressRatio(0);
            MessageSetActive(false);
        }

        public void ShowWithAll(string message)
        {
            ValidateOverlayInstance();
            _thinkingOverlayInstance.gameObject.SetActive(true);
            SpinnerSetActive(true);
            MessageSetActive(true);
            UpdateMessage(message);
            ProgressBarSetActive(true);
            UpdateProgressRatio(0);
        }

        public void UpdateMessage(string message)
        {
            if (IsShowing)
            {
                _thinkingOverlayInstance.MessageLabel.text = message;
            }
            else
            {
                Debug.LogWarning("Attempt to update message on ThinkingOverlay at a time where it is not showing.");
            }
        }

        public void UpdateProgressRatio(float ratio)
        {
            if (IsShowing)
            {
                // For example, 1.5 becomes 1 and -0.2 becomes 0.
                var validatedRatio = Mathf.Clamp01(ratio);
                _thinkingOverlayInstance.ProgressBar.Value = validatedRatio;
            }
            else
            {
                Debug.LogWarning(
                    "Attempt to update progress ratio on ThinkingOverlay at a time where it is not showing.");
            }
        }

        public void SpinnerSetActive(bool state)
        {
            // Does nothing before the first Show has created the instance.
            if (_thinkingOverlayInstance != null)
            {
                _thinkingOverlayInstance.SpinnerImage.gameObject.SetActive(state);
            }
        }

        public void MessageSetActive(bool state)
        {
            if (_thinkingOverlayInstance != null)
            {
                _thinkingOverlayInstance.MessageLabel.gameObject.SetActive(state);
                _thinkingOverlayInstance.MessageLabelBackground.SetActive(state);
            }
        }

        public void ProgressBarSetActive(bool state)
        {
            if (_thinkingOverlayInstance != null)
            {
                _thinkingOverlayInstance.ProgressBar.gameObject.SetActive(state);
            }
        }

        public void Hide()
        {
            if (_thinkingOverlayInstance != null)
            {
                // Reset runs before deactivation because its updates are ignored once IsShowing is
                // false.
                Reset();
                _thinkingOverlayInstance.gameObject.SetActive(false);
            }
        }

        private void ValidateOverlayInstance()
        {
            if (_thinkingOverlayInstance == null)
            {
                _thinkingOverlayInstance = Instantiate(_thinkingOverlayPrefab);
                // Keeps the instance alive across scene loads, so this reference stays valid after
                // a scene change.
                DontDestroyOnLoad(_thinkingOverlayInstance);
            }
        }

        private void Reset()
        {
            UpdateMessage(string.Empty);
            UpdateProgressRatio(0);
        }

        public IPromise DecorateWithSpinner(IPromise promise)
        {
            ShowWithSpinner();
            // No count is kept: with two decorated promises pending, the first to call its handler
            // hides the overlay for both.
            promise.Then(_ => { Hide(); });
            return promise;
        }

        public Promise<V, E> DecorateWithSpinner<V, E>(Promise<V, E> promise)
        {
            ShowWithSpinner();
            promise.Then(_ => { Hide(); });
            return promise;
        }
    }
}
