/*
 * Fills the run-completed screen when it is about to show: the level number and name, the run's
 * score, and a high score. It also exposes a method that advances the map system to the next
 * level.
 */
namespace NORLAFEN.Venus
{
    using Common;
    using Components.UI;
    using UnityEngine;
    using UnityEngine.UI;
    using TMPro;

    [RequireComponent(typeof(Slice))]
    public class RunCompletedSliceUI : MonoBehaviour
    {
        #region Unity Inspector
        [SerializeField]
        private Slice _slice = null;
        #endregion

        #region Events and Variables
        [Header("Events and Variables")]
        [SerializeField]
        private IntVariable _currentScore = null;
        #endregion

        #region Systems

        [Header("Systems")]
        [SerializeField]
        private MapSystem _mapSystem = null;

        [SerializeField]
        private GameDataSystem _gameDataSystem;
        #endregion

        #region Controls

        [Header("Controls")]
        [SerializeField]
        private TextMeshProUGUI _levelNumberLabel = null;

        [SerializeField]
        private TextMeshProUGUI _levelNameLabel = null;

        [SerializeField]
        private TextMeshProUGUI _scoreText = null;

        [SerializeField]
        private TextMeshProUGUI _highScoreText = null;

        [SerializeField]
        private TextMeshProUGUI _rewardText = null;
        #endregion

        private void Awake()
        {
            _slice.OnPrepareShow += Slice_OnPrepareShow;
        }

        private void Slice_OnPrepareShow()
        {
            _levelNumberLabel.text = _mapSystem.CurrentLevelInfo.LevelTypeAndNumber;
            _levelNameLabel.text = $"{_mapSystem.CurrentLevelConfig.PrettyName}";

            LevelProgress currentLevelProgress = _mapSystem.CurrentLevelProgress;

            _scoreText.text = $"{_currentScore.Value}";
            // The high score is the larger of this run's score and the score stored in the level
            // progress, so a run scoring 1200 against a stored 900 shows 1200.
            _highScoreText.text = $"{Mathf.Max(_currentScore.Value, currentLevelProgress.Score)}";
        }

        /// <summary>
        /// Forwards straight to the map system; nothing in this class calls it.
        /// </summary>
        public void Event_MoveToNextLevel()
        {
            _mapSystem.MoveToNextLevel();
        }
    }
}
