/*
 * Shows how much score is still needed to reach the first star, refreshing whenever the shared
 * score variable changes while the object is enabled.
 */
namespace NORLAFEN.Venus
{
    using Common;
    using UnityEngine;
    using TMPro;

    public class ScoreLeftToCompleteLevelUI : MonoBehaviour
    {
        #region Events & Variables
        [Header("Events and Variables")]
        [SerializeField]
        private StarTrackerSystem _starTrackerSystem;

        [SerializeField]
        private IntVariable _currentScore;
        #endregion

        private void OnEnable()
        {
            _currentScore.OnChanged.AddListener(CurrentScore_OnChanged);
            // The text is refreshed at once on enable, because the score may have changed while
            // the object was disabled.
            CurrentScore_OnChanged(_currentScore.Value);
        }

        private void OnDisable()
        {
            _currentScore.OnChanged.RemoveListener(CurrentScore_OnChanged);
        }

        private void CurrentScore_OnChanged(int value)
        {
            // The result is floored at zero: with a first star at 1000, a score of 750 gives 250
            // and a score of 1200 gives 0. The result fills the {0} slot of the format string.
            int scoreLeftToComplete = Mathf.Max(0, _starTrackerSystem.Star1Score - _currentScore.Value);
            _text.SetText(string.Format(_textFormat, scoreLeftToComplete));
        }

        #region UI Controls
        [Header("UI Controls")]
        [SerializeField]
        private TextMeshProUGUI _text;
        #endregion

        #region Configuration
        [SerializeField]
        private string _textFormat = "You need {0} to complete the run";
        #endregion
    }
}
