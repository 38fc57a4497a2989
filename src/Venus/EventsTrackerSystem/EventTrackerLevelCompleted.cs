/*
 * Adds one to progress for each qualifying play session that ends while still valid. The
 * session-start channel decides whether the session qualifies, by level status and context, and if
 * so subscribes to the run channels that can invalidate it. The session-finish channel reports and
 * then resets. Revives (when forbidden) and run failures clear the valid flag, and in the
 * multiple-runs context a new run starting sets it again.
 */
namespace NORLAFEN.Venus.EventsTrackerSystem
{
    public class EventTrackerLevelCompleted : EventTracker
    {
        /// <summary>
        /// True only while the current session is still eligible to count; it is cleared on every
        /// session finish.
        /// </summary>
        protected bool _isValid = false;
        protected EventCriteriaLevelCompleted _criteria = null;


        public EventTrackerLevelCompleted(EventCriteriaLevelCompleted criteria)
        {
            _criteria = criteria;
            _criteria.Dependencies.RunSessionFinished.AddListener(this.SessionFinishedListener);
            _criteria.Dependencies.RunSessionStarted.AddListener(this.SessionStartedListener);
        }

        ~EventTrackerLevelCompleted()
        {
            Dispose();
        }



        public override void Dispose()
        {
            _criteria.Dependencies.RunSessionFinished.RemoveListener(this.SessionFinishedListener);
            _criteria.Dependencies.RunSessionStarted.RemoveListener(this.SessionStartedListener);

            RemoveListeners();

            base.Dispose();
        }




        /// <summary>
        /// Removes the per-session listeners before clearing the flag, so a later session starts
        /// with none attached.
        /// </summary>
        protected override void ResetInternalState()
        {
            RemoveListeners();
            _isValid = false;

            base.ResetInternalState();
        }

        /// <summary>
        /// Within a multiple-runs session, a fresh run restores eligibility even after an earlier
        /// run failed.
        /// </summary>
        protected virtual void NewRunStartedListener()
        {
            _isValid = true;
        }

        protected virtual void RunFailedListener()
        {
            _isValid = false;
        }

        /// <summary>
        /// With OnlyNotYetCompletedLevels, a non-endless level qualifies only with zero stars and
        /// an endless level only with zero score. Otherwise no listeners are added and _isValid
        /// stays false, so the session finishes without counting.
        /// </summary>
        protected virtual void SessionStartedListener()
        {
            switch (_criteria.Status)
            {
                case EventCriteriaLevelCompleted.LevelStatus.AllowAlreadyCompletedLevels:
                    AddListeners();
                    break;

                case EventCriteriaLevelCompleted.LevelStatus.OnlyNotYetCompletedLevels:

                    if (!_criteria.Dependencies.MapSystem.CurrentLevelConfig.IsEndless ? _criteria.Dependencies.MapSystem.CurrentLevelProgress.Stars == 0 : _criteria.Dependencies.MapSystem.CurrentLevelProgress.Score == 0)
                    {
                        AddListeners();
                    }

                    break;
            }
        }

        /// <summary>
        /// Counts a single completion per valid session, forced so it is added whatever the target
        /// size.
        /// </summary>
        protected virtual void SessionFinishedListener()
        {
            if (_isValid)
            {
                IncrementalUpdate(1, true);
            }

            ResetInternalState();
        }

        protected virtual void CharacterRevivedListener()
        {
            _isValid = false;
        }





        /// <summary>
        /// EndlessRunsOnly marks the session valid only on an endless level, while MultipleRuns
        /// always does. A context not handled here adds nothing and leaves the session invalid.
        /// </summary>
        private void AddListeners()
        {
            EventDependenciesLevelCompleted dependencies = _criteria.Dependencies;

            switch (_criteria.Context)
            {
                case EventCriteriaLevelCompleted.Contexts.EndlessRunsOnly:

                    if (dependencies.MapSystem.CurrentLevelConfig.IsEndless)
                    {
                        if (_criteria.NoRevive)
                        {
                            dependencies.CharacterRevived.AddListener(this.CharacterRevivedListener);
                        }

                        _isValid = true;
                    }

                    break;

                case EventCriteriaLevelCompleted.Contexts.MultipleRuns:

                    if (_criteria.NoRevive)
                    {
                        dependencies.CharacterRevived.AddListener(this.CharacterRevivedListener);
                    }

                    dependencies.NewRunStarted.AddListener(this.NewRunStartedListener);
                    dependencies.RunFailed.AddListener(this.RunFailedListener);

                    _isValid = true;

                    break;
            }
        }

        /// <summary>
        /// Mirrors AddListeners case by case, including the endless check, so the same
        /// subscriptions are removed; a change to one must be made in the other.
        /// </summary>
        private void RemoveListeners()
        {
            EventDependenciesLevelCompleted dependencies = _criteria.Dependencies;

            switch (_criteria.Context)
            {
                case EventCriteriaLevelCompleted.Contexts.EndlessRunsOnly:

                    if (dependencies.MapSystem.CurrentLevelConfig.IsEndless)
                    {
                        if (_criteria.NoRevive)
                        {
                            dependencies.CharacterRevived.RemoveListener(this.CharacterRevivedListener);
                        }
                    }

                    break;

                case EventCriteriaLevelCompleted.Contexts.MultipleRuns:

                    if (_criteria.NoRevive)
                    {
                        dependencies.CharacterRevived.RemoveListener(this.CharacterRevivedListener);
                    }

                    dependencies.NewRunStarted.RemoveListener(this.NewRunStartedListener);
                    dependencies.RunFailed.RemoveListener(this.RunFailedListener);

                    break;
            }
        }
    }
}
