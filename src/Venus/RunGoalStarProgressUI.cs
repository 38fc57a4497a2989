/*
 * Shows the run's progress toward the three star scores. On show it hides everything if there are
 * no stars. Otherwise it resets the overall slider and places each star marker slider relative to
 * the third star's score. It then follows the overall progress ratio variable until the slice is
 * hidden.
 */
namespace NORLAFEN.Venus
{
    using Components.UI;
    using Common;
    using UnityEngine;

    public class RunGoalStarProgressUI : MonoBehaviour
    {
        #region Unity Inspector
        [SerializeField]
        private Slice _slice = null;
        #endregion

        #region Events and Variables
        [Header("Events and Variables")]

        [SerializeField]
        private FloatVariable _starOverallProgressRatio = null;
        #endregion

        [Header("Systems")]
        [SerializeField]
        private StarTrackerSystem _starTrackerSystem = null;

        [SerializeField]
        private MainCharacterSystem _mainCharacterSystem = null;

        [Header("Controls")]
        [SerializeField]
        private GameObject _starProgressElements = null;

        [SerializeField]
        private UnityEngine.UI.Slider _overallProgressSlider = null;

        [SerializeField]
        private UnityEngine.UI.Slider _star1Slider = null;

        [SerializeField]
        private UnityEngine.UI.Slider _star2Slider = null;

        [SerializeField]
        private UnityEngine.UI.Slider _star3Slider = null;

        private void Awake()
        {
            _slice.OnPrepareShow += Slice_OnPrepareShow;
            _slice.OnPrepareHide += Slice_OnPrepareHide;
        }

        private void Slice_OnPrepareShow()
        {
            if(!_starTrackerSystem.HasStars)
            {
                _starProgressElements.SetActive(false);
                return;
            }

            _starProgressElements.SetActive(true);

            _overallProgressSlider.value = 0;

            // The third star's score is the full scale, and clamping it to at least 1 avoids
            // dividing by zero; star scores of 1000, 2500 and 4000 put the markers at 0.25, 0.625
            // and 1.
            int max = Mathf.Max(1, _starTrackerSystem.Star3Score);

            _star1Slider.value = _starTrackerSystem.Star1Score / (float)max;
            _star2Slider.value = _starTrackerSystem.Star2Score / (float)max;
            _star3Slider.value = _starTrackerSystem.Star3Score / (float)max;

            // The listener is added on each show and removed on hide, so listeners do not pile up
            // across shows; the removal does nothing when the no-stars path added none.
            _starOverallProgressRatio.OnChanged.AddListener(StarProgress_OnChanged);
        }

        private void Slice_OnPrepareHide()
        {
            _starOverallProgressRatio.OnChanged.RemoveListener(StarProgress_OnChanged);
        }

        private void StarProgress_OnChanged(float ratio)
        {
            _overallProgressSlider.value = ratio;
        }
    }
}
