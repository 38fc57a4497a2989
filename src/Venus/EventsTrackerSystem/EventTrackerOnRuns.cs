/*
 * Base for trackers that gather a delta during a run and report it when the session finishes.
 * Session start picks the run channels to follow by context and marks the run valid. Subclasses
 * grow _deltaProgress while the run goes on. Session finish reports the delta if the run is still
 * valid, then clears listeners, flag and delta. Revives (when forbidden) and failures can void the
 * delta. The report is forced only in the multiple-runs context, so other contexts count only when
 * one run alone reaches the target.
 */
using UnityEngine;


namespace NORLAFEN.Venus.EventsTrackerSystem
{
    public abstract class EventTrackerOnRuns : EventTracker
    {
        protected bool _isValid = false;
        /// <summary>
        /// Set by a revive and cleared only when the next run starts, so a failure after a revive
        /// is never counted.
        /// </summary>
        protected bool _revived = false;
        /// <summary>
        /// Amount gathered by subclasses during the current run; it is zeroed on every reset.
        /// </summary>
        protected int _deltaProgress = 0;
        protected EventCriteriaOnRuns _criteria = null;
        protected EventDependenciesOnRun _dependencies = null;
        
        
        public EventTrackerOnRuns(EventCriteriaOnRuns criteria, EventDependenciesOnRun dependencies)
        {
            _criteria = criteria;
            _dependencies = dependencies;
            _dependencies.RunSessionFinished.AddListener(this.RunFinishedListener);
            _dependencies.RunSessionStarted.AddListener(this.RunStartedListener);
        }

        ~EventTrackerOnRuns()
        {
            Dispose();
        }



        public override void Dispose()
        {
            _dependencies.RunSessionFinished.RemoveListener(this.RunFinishedListener);
            _dependencies.RunSessionStarted.RemoveListener(this.RunStartedListener);

            RemoveListeners();

            base.Dispose();
        }


        protected override void ResetInternalState()
        {
            base.ResetInternalState();

            RemoveListeners();
            _isValid = false;
            _deltaProgress = 0;
        }

        /// <summary>
        /// Unforced reports reach progress in TrackedEvent only when the delta alone meets the
        /// target. With a target of 50, a single run collecting 30 adds nothing, while 55 adds and
        /// completes. MultipleRuns forces the report, so 30 is added and runs accumulate.
        /// </summary>
        protected virtual void RunFinishedListener()
        {
            if (_isValid)
            {
                IncrementalUpdate(_deltaProgress, _criteria.Context == EventCriteriaOnRuns.Contexts.MultipleRuns);
            }

            ResetInternalState();
        }

        /// <summary>
        /// Clears the revive mark left by any previous run before subscribing for this one.
        /// </summary>
        protected virtual void RunStartedListener()
        {
            _revived = false;
            AddListeners();
        }

        /// <summary>
        /// Does nothing here; it is subscribed so overrides can react to a successful run.
        /// </summary>
        protected virtual void RunSuccedeedListener()
        {
        }

        /// <summary>
        /// A failure keeps the run valid only when the criteria allow failed runs. In MultipleRuns
        /// and EndlessRunOnly, a disallowed failure resets at once and drops the delta. In
        /// SingleRun an allowed failure reports the delta unforced right away, and _isValid is
        /// cleared so the later session finish doesn't report it a second time.
        /// </summary>
        protected virtual void RunFailedListener()
        {
            if (_revived)
            {
                _isValid = false;
                return;
            }

            _isValid = _criteria.ValidOnRunFailure;

            switch (_criteria.Context)
            {
                case EventCriteriaOnRuns.Contexts.EndlessRunOnly:
                case EventCriteriaOnRuns.Contexts.MultipleRuns:

                    if (!_criteria.ValidOnRunFailure)
                    {
                        ResetInternalState();
                    }

                    break;

                case EventCriteriaOnRuns.Contexts.SingleRun:

                    if (_criteria.ValidOnRunFailure)
                    {
                        IncrementalUpdate(_deltaProgress, false);
                        _isValid = false;
                    }

                    ResetInternalState();

                    break;
            }
        }

        /// <summary>
        /// Only subscribed when NoRevive is set, so reviving voids the current run's progress.
        /// </summary>
        protected virtual void CharacterRevivedListener()
        {
            _isValid = false;
            _revived = true;
        }



        /// <summary>
        /// EndlessRunOnly subscribes only on an endless level and doesn't follow run failures; on
        /// other levels the run stays invalid. MultipleRuns and SingleRun follow both failures and
        /// successes.
        /// </summary>
        private void AddListeners()
        {
            switch (_criteria.Context)
            {
                case EventCriteriaOnRuns.Contexts.EndlessRunOnly:

                    if (_dependencies.MapSystem.CurrentLevelConfig.IsEndless)
                    {
                        if (_criteria.NoRevive)
                        {
                            _dependencies.CharacterRevived.AddListener(this.CharacterRevivedListener);
                        }

                        _dependencies.RunSucceeded.AddListener(this.RunSuccedeedListener);

                        _isValid = true;
                    }

                    break;

                case EventCriteriaOnRuns.Contexts.MultipleRuns:

                    if (_criteria.NoRevive)
                    {
                        _dependencies.CharacterRevived.AddListener(this.CharacterRevivedListener);
                    }

                    _dependencies.RunFailed.AddListener(this.RunFailedListener);
                    _dependencies.RunSucceeded.AddListener(this.RunSuccedeedListener);

                    _isValid = true;

                    break;

                case EventCriteriaOnRuns.Contexts.SingleRun:

                    if (_criteria.NoRevive)
                    {
                        _dependencies.CharacterRevived.AddListener(this.CharacterRevivedListener);
                    }

                    _dependencies.RunFailed.AddListener(this.RunFailedListener);
                    _dependencies.RunSucceeded.AddListener(this.RunSuccedeedListener);

                    _isValid = true;

                    break;
            }
        }

        /// <summary>
        /// Mirrors AddListeners case by case, including the endless check; keep both in step.
        /// </summary>
        private void RemoveListeners()
        {
            switch (_criteria.Context)
            {
                case EventCriteriaOnRuns.Contexts.EndlessRunOnly:

                    if (_dependencies.MapSystem.CurrentLevelConfig.IsEndless)
                    {
                        if (_criteria.NoRevive)
                        {
                            _dependencies.CharacterRevived.RemoveListener(this.CharacterRevivedListener);
                        }

                        _dependencies.RunSucceeded.RemoveListener(this.RunSuccedeedListener);
                    }

                    break;

                case EventCriteriaOnRuns.Contexts.MultipleRuns:

                    if (_criteria.NoRevive)
                    {
                        _dependencies.CharacterRevived.RemoveListener(this.CharacterRevivedListener);
                    }

                    _dependencies.RunFailed.RemoveListener(this.RunFailedListener);
                    _dependencies.RunSucceeded.RemoveListener(this.RunSuccedeedListener);

                    break;

                case EventCriteriaOnRuns.Contexts.SingleRun:

                    if (_criteria.NoRevive)
                    {
                        _dependencies.CharacterRevived.RemoveListener(this.CharacterRevivedListener);
                    }

                    _dependencies.RunFailed.RemoveListener(this.RunFailedListener);
                    _dependencies.RunSucceeded.RemoveListener(this.RunSuccedeedListener);

                    break;
            }
        }
    }
}
