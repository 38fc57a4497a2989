/*
 * Collects per-run and per-session gameplay statistics and reports them to AnalyticsSystem.
 * RunSessionStarted resets state, creates a session ID and subscribes handlers to the main
 * character's stumble events and to event channels. As a run progresses, those handlers update
 * flags, counters and timers. A run is closed by one RunSummary, sent on success, failure or run
 * extension. RunSessionFinished sends a fallback summary if none was sent, then a GameSummary,
 * then removes the same handlers. Run numbers, the session ID and experience totals persist across
 * runs within a session, while ResetRun clears the per-run fields at each run start.
 */
using UnityEngine;
using NORLAFEN.Common;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Venus.EventsTrackerSystem;

namespace NORLAFEN.Venus.Analytics
{
    [CreateAssetMenu(fileName = "global_runStatsTracker", menuName = "Venus/Analytics/Run Stats Tracker")]
    public class RunStatsTracker : ScriptableObjectSystem
    {
        #region Variables
        /// <summary>
        /// Prefix for the warnings logged when run rewards lack items or experience.
        /// </summary>
        const string LogsHeader = "RunStatsTracker ";
        #region Builders
        [Header("Systems")]
        [SerializeField] ExtendRunSystem _extendRunSystem = null;
        [SerializeField] MainCharacterSystem _characterSystem = null;
        [SerializeField] RepeatingLevelGeneratorSystem _levelGenerator = null;
        [Header("Events")]
        [SerializeField] EventChannel _onGamePaused = null;
        [SerializeField] EventChannel _onGameUnpaused = null;
        [SerializeField] EventChannel _onPlayerExtendedRun = null;
        [SerializeField] EventChannel _onPlayerRetryRun = null;
        [SerializeField] EventChannel _onPlayerRevive = null;
        [SerializeField] EventChannel _onPowerUsed = null;
        [SerializeField] EventChannel _onReachedLevelEnd = null;
        [SerializeField] EventChannel _onRunFailed = null;
        [SerializeField] EventChannel _onRunStarted = null;
        [SerializeField] EventChannel _onRunSucceeded = null;
        [SerializeField] EventChannelRunRewardsReceived _onRewardReceived = null;
        [Header("Variables")]
        [SerializeField] IntVariable _currentScore = null;
        #endregion
        #region Internal Variables
        /// <summary>
        /// True between a pause event and the following unpause; OnRunFailed uses it to report
        /// Interrupted.
        /// </summary>
        bool _gamePaused;
        /// <summary>
        /// Set by an extend-run event and consumed at the next run start, which tags that run with
        /// the extended section name.
        /// </summary>
        bool _playerExtendedRun;
        /// <summary>
        /// True after a stumble until a recovery or reset; a death while it is true counts as
        /// DoubleCollision.
        /// </summary>
        bool _playerStumbled;
        bool _reachedLevelEnd;
        /// <summary>
        /// Keeps RunSessionFinished from sending a second summary for a run that
        /// SendRunFinishedSegment already closed.
        /// </summary>
        bool _runFinishedSegmentSent;
        CharacterConfig _selectedCharacter;
        /// <summary>
        /// Times come from Time.realtimeSinceStartup, so they keep advancing while the game is
        /// paused; pauses are subtracted through _totalPauseTime.
        /// </summary>
        float _pauseStartTime;
        float _runStartTime;
        float _totalPauseTime;
        int _characterExpEarned;
        int _playerExpEarned;
        /// <summary>
        /// Score at run start; the run summary reports the difference from the current score.
        /// </summary>
        int _runStartScore;
        int _softCurrencyEarned;
        LevelInfo _currentLevel;
        string _sessionId;
        #endregion
        #region Run Attributes
        int _bumps;
        int _powerUsage;
        /// <summary>
        /// Counts runs within a session, starting at 1 because ResetSession sets it to 0.
        /// </summary>
        int _runNumber;
        /// <summary>
        /// Set to Unknown at each run start and overwritten by the retry, extend, fail or success
        /// handlers before a summary is sent.
        /// </summary>
        RunEndReasons _endReason;
        #endregion
        #endregion

        // Public Methods

        #region Initialization
        public void RunSessionStarted (LevelInfo currentLevel, CharacterConfig selectedCharacter)
        {
            // Both resets run before the new session ID is assigned, because ResetSession clears
            // it.
            ResetSession ();
            ResetRun ();

            _sessionId = System.Guid.NewGuid().ToString ();
            _currentLevel = currentLevel;
            _selectedCharacter = selectedCharacter;

            // Event Subscribing
            _characterSystem.MainCharacter.Stumble.OnKilled.AddListener (OnPlayerDeath);
            // The handlers are bound to the current main character's Stumble component;
            // OnStumbleReset shares the recovery handler, so a reset also clears the stumble flag.
            _characterSystem.MainCharacter.Stumble.OnStumble.AddListener (OnPlayerStumbled);
            _characterSystem.MainCharacter.Stumble.OnStumbleRecovered.AddListener (OnPlayerStumbleRecovered);
            _characterSystem.MainCharacter.Stumble.OnStumbleReset.AddListener (OnPlayerStumbleRecovered);
            _onGamePaused.AddListener (OnGamePaused);
            _onGameUnpaused.AddListener (OnGameUnpaused);
            _onPlayerExtendedRun.AddListener (OnPlayerExtendedRun);
            _onPlayerRetryRun.AddListener (OnPlayerRetryRun);
            _onPlayerRevive.AddListener (OnPlayerRevive);
            _onPowerUsed.AddListener (OnPowerUsed);
            _onReachedLevelEnd.AddListener (OnReachedLevelEnd);
            _onRunFailed.AddListener (OnRunFailed);
            _onRunStarted.AddListener (OnRunStarted);
            _onRunSucceeded.AddListener (OnRunSucceeded);
            // The reward channel exposes a C# event rather than AddListener, so RunSessionFinished
            // detaches it with -=.
            _onRewardReceived.OnTriggered += OnRewardsReceived;
        }

        public void RunSessionFinished ()
        {
            // If the current run was never closed, its summary is sent now with an Unknown end
            // reason, so an open run is still reported.
            if (_runFinishedSegmentSent == false) {
                _endReason = RunEndReasons.Unknown;
                SendRunFinishedSegment ();
            }
            // GameSummary reports the current score plus the currency and experience amounts held
            // at this point; OnRewardsReceived sets them and ResetRun zeroes the currency.
            AnalyticsSystem.Instance.GameSummary (_currentScore.Value, _sessionId, _currentLevel, _softCurrencyEarned,
                _endReason, _characterExpEarned, _playerExpEarned);

            // Event Unsubscribing
            _characterSystem.MainCharacter.Stumble.OnKilled.RemoveListener (OnPlayerDeath);
            // Removes exactly the handlers added in RunSessionStarted; MainCharacter is read
            // again, so these removals only match if it is the same character that was subscribed
            // at session start.
            _characterSystem.MainCharacter.Stumble.OnStumble.RemoveListener (OnPlayerStumbled);
            _characterSystem.MainCharacter.Stumble.OnStumbleRecovered.RemoveListener (OnPlayerStumbleRecovered);
            _characterSystem.MainCharacter.Stumble.OnStumbleReset.RemoveListener (OnPlayerStumbleRecovered);
            _onGamePaused.RemoveListener (OnGamePaused);
            _onGameUnpaused.RemoveListener (OnGameUnpaused);
            _onPlayerExtendedRun.RemoveListener (OnPlayerExtendedRun);
            _onPlayerRetryRun.RemoveListener (OnPlayerRetryRun);
            _onPlayerRevive.RemoveListener (OnPlayerRevive);
            _onPowerUsed.RemoveListener (OnPowerUsed);
            _onReachedLevelEnd.RemoveListener (OnReachedLevelEnd);
            _onRunFailed.RemoveListener (OnRunFailed);
            _onRunStarted.RemoveListener (OnRunStarted);
            _onRunSucceeded.RemoveListener (OnRunSucceeded);
            _onRewardReceived.OnTriggered -= OnRewardsReceived;
        }

        #endregion

        #region Sessions

        void ResetRun ()
        {
            // Clears per-run state only; _runNumber, _sessionId, _playerExtendedRun,
            // _runFinishedSegmentSent and the experience totals survive between runs.
            _playerStumbled = _reachedLevelEnd = _gamePaused = false;
            _pauseStartTime = _runStartTime = _totalPauseTime = 0;
            _bumps = _powerUsage = _runStartScore = _softCurrencyEarned = 0;
            _endReason = RunEndReasons.Unknown;
        }

        void ResetSession ()
        {
            // _sessionId stays empty until RunSessionStarted assigns a new GUID right after this
            // call.
            _runFinishedSegmentSent = false;
            _runNumber = _softCurrencyEarned = 0;
            _sessionId = string.Empty;
        }

        #endregion

        #region Event Actions

        // Gameplay Events

        void OnGamePaused ()
        {
            // Records when the pause began; OnGameUnpaused turns it into elapsed pause time.
            _pauseStartTime = Time.realtimeSinceStartup;
            _gamePaused = true;
        }

        void OnGameUnpaused ()
        {
            // Accumulates the pause length; for example, paused at 50.0s and resumed at 62.5s adds
            // 12.5s.
            _totalPauseTime += Time.realtimeSinceStartup - _pauseStartTime;
            _gamePaused = false;
        }

        void OnPlayerDeath (DeathCause cause)
        {
            // Survival time excludes pauses; for example, a run started at 100s with a death at
            // 160s and 15s paused gives 45s survived.
            float secondsSurvived = Time.realtimeSinceStartup - _runStartTime - _totalPauseTime;
            // Pause time is cleared because a revive restarts the run timer, and the next death is
            // measured from there.
            _totalPauseTime = 0;

            // Resolve DeathReasons
            DeathReasones deathReason = DeathReasones.Unknown;
            // A cause of Unknown type is reported as Unknown; otherwise a death while still
            // stumbling counts as DoubleCollision and any other death as LethalCollision.
            if (cause.Type == DeathCauseType.Unknown)
                deathReason = DeathReasones.Unknown;
            else if (_playerStumbled)
                deathReason = DeathReasones.DoubleCollision;
            else
                deathReason = DeathReasones.LethalCollision;

            // The z coordinate of this position selects the level chunk reported as the place of
            // death.
            Vector3 playerPosition = _characterSystem.MainCharacter.transform.position;
            AnalyticsSystem.Instance.PlayerDied (
                _runNumber,
                _sessionId,
                secondsSurvived,
                deathReason,
                playerPosition,
                _levelGenerator.GetChunk (playerPosition.z));
        }

        void OnPlayerStumbled (DeathCause cause)
        {
            _playerStumbled = true;
            // Each stumble adds one to the bump count sent in the run summary.
            _bumps += 1;
        }

        void OnPlayerStumbleRecovered ()
        {
            _playerStumbled = false;
        }

        void OnPowerUsed ()
        {
            _powerUsage += 1;
        }

        void OnPlayerRevive ()
        {
            // Restarts the run timer, so the next death's survival time counts from the revive.
            _runStartTime = Time.realtimeSinceStartup;
            // A revive while the character is invincible is reported as AutoRevive, otherwise as
            // ManualRevive.
            if (_characterSystem.MainCharacter.Stumble.Invincible) {
                AnalyticsSystem.Instance.PlayerRevived (_sessionId, ReviveTypes.AutoRevive);
            } else {
                AnalyticsSystem.Instance.PlayerRevived (_sessionId, ReviveTypes.ManualRevive);
            }
        }

        void OnRunStarted ()
        {
            // Clears the previous run before the new start time and starting score are recorded.
            ResetRun ();

            _runStartTime = Time.realtimeSinceStartup;
            // ResetRun leaves this counter alone, so runs are numbered 1, 2, 3 within a session.
            _runNumber += 1;
            _runStartScore = _currentScore.Value;

            // A normally started run is tagged "0"; a run started after an extend event is tagged
            // with the extended section name, and the flag is consumed.
            string extendTag = "0";
            if (_playerExtendedRun) {
                _playerExtendedRun = false;
                extendTag = _extendRunSystem.ExtendedSection.Name;
            }
            // Marks the run as open, so RunSessionFinished knows no summary has been sent for it
            // yet.
            _runFinishedSegmentSent = false;
            AnalyticsSystem.Instance.RunStarted (_runNumber, _sessionId, extendTag, _currentLevel, _selectedCharacter.ID);
        }

        void OnPlayerRetryRun ()
        {
            // Only records the reason; no summary is sent here.
            _endReason = RunEndReasons.FailAndRetry;
        }

        void OnPlayerExtendedRun ()
        {
            _playerExtendedRun = true;
            _endReason = RunEndReasons.FailButSpin;
            // Closes the current run immediately with FailButSpin; the next OnRunStarted begins a
            // new run tagged with the extended section.
            SendRunFinishedSegment ();
        }

        void OnReachedLevelEnd ()
        {
            _reachedLevelEnd = true;
        }

        void OnRunFailed ()
        {
            // Reaching the level end takes priority over being paused; if neither applies, the
            // reason set earlier (such as FailAndRetry) or Unknown is kept.
            if (_reachedLevelEnd) {
                _endReason = RunEndReasons.FailAndExit;
            } else if (_gamePaused) {
                _endReason = RunEndReasons.Interrupted;
            }
            SendRunFinishedSegment ();
        }

        void OnRunSucceeded ()
        {
            _endReason = RunEndReasons.Success;
            SendRunFinishedSegment ();
        }

        void OnRewardsReceived (EventChannelRunRewardsReceived.EventArgs args)
        {
            // Each item that is FluffyCash currency has its amount assigned rather than added, so
            // when there are several such entries the last one wins.
            if (args.Rewards.RunRewards.HasItems) {
                for (int i = 0; i < args.Rewards.RunRewards.Items.Length; i++) {
                    var currency = args.Rewards.RunRewards.Items[i].Item as CatalogItemCurrency;
                    if (currency != null && currency.Type == CurrencyType.FluffyCash) {
                        _softCurrencyEarned = args.Rewards.RunRewards.Items[i].Amount;
                    }
                }
            } else {
                Debug.LogWarning (LogsHeader + "the rewards for the run don't contain items.");
            }

            if (args.Rewards.RunRewards.HasExperience) {
                _characterExpEarned = args.Rewards.RunRewards.TotalExperienceGained;
                // Character upgrade steps are reported whenever the run granted character
                // experience.
                AnalyticsSystem.Instance.CharacterUpgrade (args.Rewards.RunRewards.PlayedCharacterID, args.Rewards.RunRewards.ExperienceSteps);
            } else {
                Debug.LogWarning (LogsHeader + "the rewards for the run don't contain experience for the used character.");
            }

            if (args.Rewards.PlayerRewards.HasExperience) {
                // The same GUID links the player upgrade event to the items it granted.
                string uuid = System.Guid.NewGuid ().ToString ();
                _playerExpEarned = args.Rewards.PlayerRewards.TotalExperienceGained;
                AnalyticsSystem.Instance.PlayerUpgrade (uuid, args.Rewards.PlayerRewards.ExperienceSteps);
                // Player reward items are reported only when player experience was also granted.
                if (args.Rewards.PlayerRewards.HasItems) {
                    AnalyticsSystem.Instance.ItemsAdded (args.Rewards.PlayerRewards.Items, ItemSource.PlayerUpgrade, uuid);
                }
            } else {
                Debug.LogWarning (LogsHeader + "the rewards for the player don't contain experience for the player.");
            }
        }

        void SendRunFinishedSegment ()
        {
            _runFinishedSegmentSent = true;
            // The run score is the difference from the start; for example, 3450 now minus 1200 at
            // start reports 2250.
            AnalyticsSystem.Instance.RunSummary ((int)_currentScore - _runStartScore, _sessionId, _currentLevel, _runNumber,
                _endReason, _bumps, _powerUsage);
        }

        #endregion
    }
}
