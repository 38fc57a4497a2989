/*
 * Plays one child of a variation asset at a time, choosing which child by the asset's
 * VariationType. The current index selects from AudioPlayables, and PlayingState_OnEntry plays
 * that child after picking a new index through ChooseNext. No pick happens after an unpause, or
 * for sequential types on the first play after a reset. Time, volume, pitch, pause, seek and stop
 * are forwarded to the current child. When a child pre-finishes, the variation either loops by
 * raising LoopCount and calling Playing again, or ends; Refresh(true) resets the index and the
 * no-repeat history.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using NORLAFEN.Components.Logging;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Components.Utilities.Exceptions;

namespace NORLAFEN.Components.Audio
{
    public class AudioVariation : AudioContainer
    {
        /// <summary>
        /// Index into AudioPlayables of the child being played. AudioPlayableCurrent reads it
        /// without a range check, so it must stay below AudioPlayables.Count.
        /// </summary>
        private int _audioPlayableCurrentIndex;
        /// <summary>
        /// Indexes picked in the current cycle for the no-repeat-any rule. ChooseNext empties it
        /// once it holds as many entries as there are playables.
        /// </summary>
        private List<int> _audioPlayableCurrentIndexesTaken = new List<int>();
        /// <summary>
        /// Last chosen index, -1 until ChooseNext first runs after a reset.
        /// </summary>
        private int _audioPlayableCurrentIndexPrevious = -1;
        /// <summary>
        /// False until the first play after a reset; it decides whether that play picks a new
        /// child.
        /// </summary>
        private bool _hasPlayedSinceReset;

        public AudioVariation(AudioVariationAsset audioVariationAsset, AudioLocation audioLocation, AudioSource audioSource, bool isTickable, AudioMixerGroup audioMixerGroup, PlayAudioSettings playAudioSettings = null)
            : base(audioVariationAsset, audioLocation, isTickable, audioMixerGroup, playAudioSettings)
        {
            AudioPlayableCurrentIndex = 0;
        }

        public AudioVariationAsset AudioVariationAsset => AudioAsset as AudioVariationAsset;

        public int AudioPlayableCurrentIndex
        {
            get { return _audioPlayableCurrentIndex; }
            // The setter also calls Refresh(false). That call never reaches the reset branch, so
            // Refresh(true) can assign through the setter without recursing.
            private set
            {
                _audioPlayableCurrentIndex = value;
                Refresh(false);
            }
        }

        /// <summary>
        /// Sets the index without the Refresh that the property setter does, and leaves the
        /// no-repeat history untouched.
        /// </summary>
        public void OverrideAudioPlayableCurrentIndex(int index)
        {
            _audioPlayableCurrentIndex = index;
        }

        public override float TimeCurrent
        {
            get
            {
                if (HasAudioPlayableCurrent)
                {
                    return AudioPlayableCurrent.TimeCurrent;
                }

                // -1 means there is no child to read a time from.
                return -1f;
            }
        }

        public override void SetTimeCurrent(float timeCurrent, bool willSynchAudioSource)
        {
            if (HasAudioPlayableCurrent)
            {
                AudioPlayableCurrent.SetTimeCurrent(timeCurrent, willSynchAudioSource);
            }
        }

        public override AudioSource AudioSourceCurrent => AudioPlayableCurrent.AudioSourceCurrent;

        public AudioPlayable AudioPlayableCurrent
        {
            get
            {
                // An empty list gives null, which HasAudioPlayableCurrent turns into the check
                // callers use to skip forwarding.
                if (AudioPlayables.Count == 0)
                {
                    return null;
                }

                return AudioPlayables[_audioPlayableCurrentIndex];
            }
        }

        protected bool HasAudioPlayableCurrent => (AudioPlayableCurrent != null);

        public override bool IsPaused
        {
            get { return base.IsPaused; }
            set
            {
                // The container's own flag is set first, and the child then receives the resulting
                // value.
                base.IsPaused = value;
                if (HasAudioPlayableCurrent)
                {
                    AudioPlayableCurrent.IsPaused = IsPaused;
                }
            }
        }

        public override void OnTick(bool isApplicationFocused, bool isApplicationPaused, float deltaTime)
        {
            // Volume and pitch are re-applied on every tick while playing, but only until
            // TimeCurrent passes the asset's LoopPoint; an application pause skips them. Base
            // OnTick runs in every case.
            if (!isApplicationPaused && IsPlaying)
            {
                if (TimeCurrent <= AudioAsset.LoopPoint)
                {
                    RefreshVolume();
                    RefreshPitch();
                }
            }

            base.OnTick(isApplicationFocused, isApplicationPaused, deltaTime);
        }

        public override float VolumeCalculated()
        {
            if (HasAudioPlayableCurrent)
            {
                // The child's volume is scaled by this container's Volume: a child at 0.5 with
                // Volume 0.8 gives 0.4. -1 means there is no current child.
                return AudioPlayableCurrent.VolumeCalculated() * Volume;
            }
            else
            {
                return -1f;
            }
        }

        public override float PitchCalculated()
        {
            if (HasAudioPlayableCurrent)
            {
                // Pitch is scaled the same way: a child at 1.2 with Pitch 0.5 gives 0.6.
                return AudioPlayableCurrent.PitchCalculated() * Pitch;
            }
            else
            {
                return -1f;
            }
        }

        #region IRefreshable

        public override void Refresh(bool isAssetChanged)
        {
            base.Refresh(isAssetChanged);

            // Only an asset change resets state. The index goes back to 0 through its setter, and
            // the first-play flag, previous index and history are cleared so the next play starts
            // a fresh cycle.
            if (isAssetChanged)
            {
                AudioPlayableCurrentIndex = 0;

                _hasPlayedSinceReset = false;
                _audioPlayableCurrentIndexPrevious = -1;
                if (_audioPlayableCurrentIndexesTaken.Count > 0) _audioPlayableCurrentIndexesTaken.Clear();
            }
        }

        #endregion IRefreshable

        #region State Machine Methods

        protected override void PlayingState_OnEntry()
        {
            base.PlayingState_OnEntry();

            #region VariationType Logic

            // Resuming from a pause keeps the same child; only a fresh play picks.
            if (_audioPlayableStateMachine.DidJustUnpause == false)
            {
                // On the first play after a reset, random types pick at once while sequential
                // types keep index 0, so playback starts at the first child. Every later play goes
                // through ChooseNext. Example with ChooseNextWrap and three children: 0, 1, 2, 0.
                if (_hasPlayedSinceReset == false)
                {
                    if (AudioVariationAsset.IsVariationTypeRandom()) ChooseNext();
                    _hasPlayedSinceReset = true;
                }
                else
                {
                    ChooseNext();
                }
            }

            #endregion VariationType Logic

            if (HasAudioPlayableCurrent)
            {
                // Temporary settings are passed to the child's Play. Otherwise the child is
                // unpaused first and played with its own settings.
                if (HasPlayAudioSettingsTemporary)
                {
                    AudioPlayableCurrent.Play(PlayAudioSettingsTemporary);
                }
                else
                {
                    if (AudioPlayableCurrent.IsPaused) AudioPlayableCurrent.IsPaused = false;
                    AudioPlayableCurrent.Play();
                }
            }
            else
            {
                Log.Audio.LogErrorFormat("{0}.Play() FAILED because HasAudioPlayableCurrent={1}. FYI, AudioPlayables.Count={2}", this, HasAudioPlayableCurrent, AudioPlayables.Count);
            }
        }

        public override float Seek(float seconds)
        {
            // Delegates to the current child, so at least one playable must exist.
            return AudioPlayableCurrent.Seek(seconds);
        }

        public override void Stop(bool willHonorSettings = true)
        {
            // The container stops first, then the current child with the same willHonorSettings
            // flag.
            base.Stop(willHonorSettings);

            if (HasAudioPlayableCurrent)
            {
                AudioPlayableCurrent.Stop(willHonorSettings);
            }
        }

        #endregion State Machine Methods

        #region VariationType

        public void ChooseNext()
        {
            // Starts from the current index, so with zero or one playable the index stays as it
            // is.
            int nextIndex = AudioPlayableCurrentIndex;

            if (AudioPlayables.Count > 1)
            {
                switch (AudioVariationAsset.VariationType)
                {
                    // Any index may come up, repeats included.
                    case VariationType.ChooseAny: nextIndex = Random.Range(0, AudioPlayables.Count); break;
                    case VariationType.ChooseAnyWithoutRepeatAny:
                        {
                            // The first pick after a reset uses the no-previous rule. Later picks
                            // avoid every index already taken in this cycle.
                            if (_hasPlayedSinceReset == true)
                            {
                                nextIndex = ChooseAnyWithoutRepeatAny(nextIndex);
                            }
                            else
                            {
                                nextIndex = ChooseAnyWithoutRepeatPrevious(nextIndex);
                            }
                            break;
                        }
                    case VariationType.ChooseAnyWithoutRepeatPrevious:
                        {
                            nextIndex = ChooseAnyWithoutRepeatPrevious(nextIndex);
                            break;
                        }
                    // Advances and stops at the last child. With three children the sequence is 0,
                    // 1, 2, 2 and so on.
                    case VariationType.ChooseNext: nextIndex = Mathf.Clamp(nextIndex += 1, 0, AudioPlayables.Count - 1); break;
                    // Advances and wraps to 0 after the last child.
                    case VariationType.ChooseNextWrap: nextIndex += 1; if (nextIndex >= AudioPlayables.Count) { nextIndex = 0; } break;
                    // An unhandled VariationType throws.
                    default: SwitchDefaultException.Throw(AudioVariationAsset.VariationType); break;
                }
            }

            // Current and previous index are set together, so both no-repeat rules compare against
            // this pick next time.
            AudioPlayableCurrentIndex = _audioPlayableCurrentIndexPrevious = nextIndex;
            _audioPlayableCurrentIndexesTaken.Add(AudioPlayableCurrentIndex);
            // Once as many picks as playables are recorded, the cycle is complete and the history
            // is emptied. Example with three children: picks 1 and 2 leave only 0 for the third
            // pick, and adding it reaches three and clears the list.
            if (_audioPlayableCurrentIndexesTaken.Count >= AudioPlayables.Count)
            {
                _audioPlayableCurrentIndexesTaken.Clear();
            }
        }

        /// <summary>
        /// Collects every index not yet taken in this cycle, picks one at random, and retries while
        /// it equals the previous pick. Right after a clear, this keeps the last index of one cycle
        /// from opening the next.
        /// </summary>
        private int ChooseAnyWithoutRepeatAny(int nextIndex)
        {
            do
            {
                List<int> validIndexes = new List<int>();
                for (int i = 0; i < AudioPlayables.Count; i++)
                {
                    if (_audioPlayableCurrentIndexesTaken.Contains(i) == false)
                    {
                        validIndexes.Add(i);
                    }
                }

                int index = Random.Range(0, validIndexes.Count);
                nextIndex = validIndexes[index];
            }
            while (nextIndex == _audioPlayableCurrentIndexPrevious);

            return nextIndex;
        }

        /// <summary>
        /// Rerolls until the index differs from both the current and the previous index. After
        /// ChooseNext these hold the same value, so in practice it avoids the last pick. ChooseNext
        /// only calls it with two or more playables.
        /// </summary>
        private int ChooseAnyWithoutRepeatPrevious(int nextIndex)
        {
            do
            {
                nextIndex = Random.Range(0, AudioPlayables.Count);
            }
            while (nextIndex == AudioPlayableCurrentIndex ||
                   nextIndex == _audioPlayableCurrentIndexPrevious);

            return nextIndex;
        }

        #endregion VariationType

        #region ToString Methods

        public override string ToString()
        {
            ToStringObject toStringObject = new ToStringObject(this);
            toStringObject.AddMember("AudioVariationAsset", AudioVariationAsset.Name);

            return toStringObject.ToString();
        }

        #endregion ToString Methods

        #region Overridden

        /// <summary>
        /// Always false, so callers asking this container see no loop. The loop decision is made
        /// per finished child below, through base.WillLoopAgain.
        /// </summary>
        public override bool WillLoopAgain()
        {
            return false;
        }

        #region Supporter Methods

        protected override void AudioPlayableChild_OnPreFinished(AudioPlayable audioPlayable)
        {
            base.AudioPlayableChild_OnPreFinished(audioPlayable);

            // If the base rule allows another loop, LoopCount goes up and Playing runs again.
            // Otherwise PreFinish and then Finish end the variation, in that order.
            if (base.WillLoopAgain())
            {
                LoopCount += 1;

                Playing();
            }
            else
            {
                PreFinish();
                Finish();
            }
        }

        #endregion Supporter Methods

        #endregion Overridden
    }
}
