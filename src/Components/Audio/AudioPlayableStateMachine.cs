namespace NORLAFEN.Components.Audio
{
    public enum AudioPlayableState
    {
        None = 0,
        Played = 1,
        Playing = 2,
        Looped = 3,
        PreFinished = 4,
        Stopped = 5,
        Finished = 6,
    }

    /// <summary>
    ///     The state of an <see cref="AudioPlayable"/>, and what it was doing when it was last paused.
    ///     Pausing keeps the state (a paused AudioPlayable is neither playing nor prefinishing); a change of state ends it.
    /// </summary>
    public class AudioPlayableStateMachine
    {
        private AudioPlayableState _state;

        public AudioPlayableState State
        {
            get => _state;
            set
            {
                _state = value;
                IsPaused = false;
                WasPlayingAtLastPause = false;
                WasPrefinishingAtLastPause = false;
            }
        }

        public bool IsPaused { get; private set; }

        public bool WasPlayingAtLastPause { get; private set; }

        public bool WasPrefinishingAtLastPause { get; private set; }

        /// <summary>
        ///     True from an unpause until the next tick or the next entry into the Playing state.
        /// </summary>
        public bool DidJustUnpause { get; set; }

        public bool IsPlaying => !IsPaused && (_state == AudioPlayableState.Played || _state == AudioPlayableState.Playing || _state == AudioPlayableState.Looped);

        public bool IsPrefinishing => !IsPaused && _state == AudioPlayableState.PreFinished;

        public void Pause()
        {
            WasPlayingAtLastPause = IsPlaying;
            WasPrefinishingAtLastPause = IsPrefinishing;
            IsPaused = true;
            DidJustUnpause = false;
        }

        public void Unpause()
        {
            IsPaused = false;
            DidJustUnpause = true;
        }
    }
}
