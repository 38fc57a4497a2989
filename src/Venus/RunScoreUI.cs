/*
 * Keeps the run's score labels in sync with the shared score variable and plays streak feedback
 * from the main character's score manager. Subscriptions are made when the slice prepares to show
 * and removed when it prepares to hide. A started streak spawns a streak widget. When the streak
 * finishes, the widget is told to finish, and a matching announcer message from the game config,
 * if any, is shown in the streak's colour.
 */
namespace NORLAFEN.Venus
{
    using Common;
    using Components.UI;
    using UnityEngine;
    using TMPro;
    using UnityEngine.UI;

    public class RunScoreUI : MonoBehaviour
    {
        #region Unity Inspector

        [SerializeField]
        private Slice _slice;
        #endregion

        #region Events and Variables
        [Header("Events and Variables")]

        [SerializeField]
        private IntVariable _currentScore;
        #endregion

        #region Systems

        [Header("Systems")]
        [SerializeField]
        private MainCharacterSystem _mainCharacterSystem = null;

        [SerializeField]
        private GameDataSystem _gameDataSystem = null;

        [SerializeField]
        private MapSystem _mapSystem = null;
        #endregion

        #region Controls
        [Header("Controls")]

        [SerializeField]
        private TextMeshProUGUI _scoreLabel;

        [SerializeField]
        private Transform _scoreStreakParent;

        [Header("Prefabs")]
        [SerializeField]
        private ScoreStreakUI _scoreStreakPrefab;

        [SerializeField]
        private AnnouncerUI _announcer;
        #endregion

        [SerializeField]
        private GameObject _endlessScoreDisplay = null;

        [SerializeField]
        private TextMeshProUGUI _endlessScoreLabel = null;

        private ScoreManager _scoreManager;
        private ScoreStreakUI _scoreStreak;

        [SerializeField]
        private float _streakAnnounceDuration = 2.0f;

        private void Awake()
        {
            // This is read in Awake, so the main character must already exist when this component
            // wakes.
            _scoreManager = _mainCharacterSystem.MainCharacter.Score;

            _slice.OnPrepareShow += Slice_OnPrepareShow;
            _slice.OnPrepareHide += Slice_OnPrepareHide;

            // The current value is written at once, so the labels are correct before any change
            // event arrives.
            Score_OnChanged(_currentScore.Value);
        }

        private void Slice_OnPrepareShow()
        {
            _currentScore.OnChanged.AddListener(Score_OnChanged);

            _scoreManager.OnStreakStarted += Score_OnStreakStarted;
            _scoreManager.OnStreakFinished += Score_OnStreakFinished;

            _endlessScoreDisplay.SetActive(_mapSystem.CurrentLevelConfig.IsEndless);
        }

        private void Slice_OnPrepareHide()
        {
            _currentScore.OnChanged.RemoveListener(Score_OnChanged);

            _scoreManager.OnStreakStarted -= Score_OnStreakStarted;
            _scoreManager.OnStreakFinished -= Score_OnStreakFinished;
        }

        private void Score_OnChanged(int score)
        {
            // Both the normal and the endless labels get the score; only the endless display is
            // toggled by level type.
            _scoreLabel.text = _endlessScoreLabel.text = score.ToString();
        }

        private void Score_OnStreakStarted(ScoreManager.ScoreStreak streak)
        {
            // Only the most recent widget is kept, so a finish always acts on the last started
            // streak.
            _scoreStreak = Instantiate(_scoreStreakPrefab);
            _scoreStreak.Play(_scoreStreakParent, streak);
        }

        private void Score_OnStreakFinished(ScoreManager.ScoreStreak streak)
        {
            if (_scoreStreak == null)
                return;

            _scoreStreak.Finish();

            // Find the announce message we should show
            GameConfig gameConfig = _gameDataSystem.Config;
            GameConfig.ScoreAnnouncerMessage message = null;
            // Keeps the last message in list order whose threshold the streak score meets: with
            // thresholds 100, 500 and 1000 in that order and a score of 600, the 500 message wins.
            foreach (GameConfig.ScoreAnnouncerMessage testMessage in gameConfig.ScoreAnnouncerMessages)
            {
                if (testMessage.ScoreThreshold <= streak.Score)
                    message = testMessage;
            }

            // If we got a message, show it
            if (message != null)
            {
                Color streakColor = gameConfig.GetColorConfig(streak.Color).PrimaryColor;
                _announcer.AddMessage(message.Message, _streakAnnounceDuration, message.Scale, streakColor);
            }
        }
    }
}
