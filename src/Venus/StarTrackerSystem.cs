/*
 * Tracks how many of a level's three score goals the current run has reached, and publishes an
 * overall progress ratio. Initialize subscribes to the shared score variable. PrepareForLevel sets
 * the three targets and seeds them with the level's starting score; after that, every score change
 * updates each tracker and sets the ratio against the third target. GetTotalStars counts completed
 * goals and returns 0 for endless levels.
 */
using NORLAFEN.Common;

using NORLAFEN.Components.VisualStateMachine.VisualStates;

using UnityEngine;

using static UnityEngine.Mathf;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// Tracks stars for the current run. Goals are defined in levelConfig.
    /// The [RungStateMachine] will connect to this systems events to determine when to display indicators to the player.
    /// </summary>
    [CreateAssetMenu(menuName = "Venus/Systems/StarTrackerSystem")]
    public class StarTrackerSystem : ScriptableObjectSystem
    {
        [SerializeField]
        private MainCharacterSystem _mainCharacterSystem;
        
        [SerializeField]
        private FloatReference _starOverallProgressRatio;
        
        [SerializeField]
        private IntVariable _currentScore;
        
        [SerializeField]
        private ScoreGoalTracker _goalTrackerStar1 = new ScoreGoalTracker();
        
        [SerializeField]
        private ScoreGoalTracker _goalTrackerStar2 = new ScoreGoalTracker();
        
        [SerializeField]
        private ScoreGoalTracker _goalTrackerStar3 = new ScoreGoalTracker();
        
        /// <summary>
        /// False for endless levels, where GetTotalStars returns zero whatever the goals say.
        /// </summary>
        public bool HasStars { get; private set; }
        
        // These are used by the star icons in the play level context
        public int Star1Score => _goalTrackerStar1.TargetScore;
        
        public int Star2Score => _goalTrackerStar2.TargetScore;
        
        public int Star3Score => _goalTrackerStar3.TargetScore;

        /// <summary>
        /// Needed before score changes can reach the trackers; RunStateMachine.Initialize calls it.
        /// </summary>
        public void Initialize()
        {
            // Subscribe to the score variable 
            _currentScore.OnChanged.AddListener(Score_OnScoreChanged);
        }

        private void Score_OnScoreChanged(int score)
        {
            _goalTrackerStar1.UpdateScore(score);
            _goalTrackerStar2.UpdateScore(score);
            _goalTrackerStar3.UpdateScore(score);

            // The ratio is measured against the third target, and Max keeps the divisor at least
            // 1: score 150 with target 300 gives 0.5, while a target of 0 makes the ratio equal
            // the score. It is not clamped, so it goes above 1 past the target.
            _starOverallProgressRatio.Value = ((float)score) / Max(1.0f, (float)_goalTrackerStar3.TargetScore);
        }
        
        public void PrepareForLevel(LevelConfig levelConfig)
        {
            HasStars = !levelConfig.IsEndless;
            
            _goalTrackerStar1.PrepareLevel(levelConfig.Star1Score, levelConfig.StartingScore);
            _goalTrackerStar2.PrepareLevel(levelConfig.Star2Score, levelConfig.StartingScore);
            _goalTrackerStar3.PrepareLevel(levelConfig.Star3Score, levelConfig.StartingScore);
        }

        public int GetTotalStars()
        {
            int stars = 0;
            if(HasStars)
            {
                // Each goal counts on its own, so reaching only the third target would still give
                // one star.
                if(_goalTrackerStar1.GoalCompleted) stars++;
                if(_goalTrackerStar2.GoalCompleted) stars++;
                if(_goalTrackerStar3.GoalCompleted) stars++;
            }
            return stars;
        }
    }
    
    
    /// <summary>
    /// Pairs one target score with a shared bool reference that records whether the goal is met;
    /// the bool, not the score, is the stored state.
    /// </summary>
    [System.Serializable]
    public class ScoreGoalTracker
    {
        [SerializeField]
        private BoolReference _levelGoalCompleted;
        private int _targetScore;

        public int TargetScore
        {
            get { return _targetScore; }
            private set { _targetScore = value; }
        }

        public bool GoalCompleted
        {
            get { return _levelGoalCompleted.Value; }
        }
        
        /// <summary>
        /// Seeding with the starting score clears a completed flag left over from an earlier level,
        /// or sets it when the level starts at or above the target.
        /// </summary>
        public void PrepareLevel(int targetScore, int startingScore)
        {
            _targetScore = targetScore;
            UpdateScore(startingScore);
        }

        /// <summary>
        /// The flag follows the score both ways: with a target of 500 it turns on at 500 and turns
        /// off again at 499.
        /// </summary>
        public void UpdateScore(int newScore)
        {
            if (!_levelGoalCompleted.Value && newScore >= _targetScore)
            {
                _levelGoalCompleted.Value = true;
            }
            else if (_levelGoalCompleted.Value && newScore < _targetScore)
            {
                _levelGoalCompleted.Value = false;
            }
        }
    }
}
