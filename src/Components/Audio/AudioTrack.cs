/*
 * Plays a list of child AudioPlayables one after another, with only the child at
 * AudioPlayableCurrentIndex current. When a child reports it is prefinishing, the track advances
 * and starts the next child, or runs LoopCheck at the last one. Once every child has finished, the
 * track finishes itself. Time, volume, pitch, seek and AudioSource queries are forwarded to the
 * current child. Skipping stops that child, moves the index, and restarts it if it was playing or
 * about to loop.
 */
using System;
using NORLAFEN.Components.Logging;
using System.Linq;
using NORLAFEN.Components.Audio.Settings;
using UnityEngine;
using UnityEngine.Audio;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Components.Utilities.Exceptions;
using System.Collections.Generic;

namespace NORLAFEN.Components.Audio
{
    public class AudioTrack : AudioContainer
    {
    	#region Constructors
        public AudioTrack(AudioTrackAsset audioTrackAsset, AudioLocation audioLocation, bool isTickable, AudioMixerGroup audioMixerGroup, PlayAudioSettings playAudioSettings = null)
            : base(audioTrackAsset, audioLocation, isTickable, audioMixerGroup, playAudioSettings)
        {
            AudioPlayableCurrentIndex = 0;
        }
        #endregion // Constructors

        #region Events
        /// <summary>
        /// Called when an AudioPlayable has fully completed all stages of being finished
        /// </summary>
        public AudioPlayableEvent OnChildFinishComplete = new AudioPlayableEvent();
        #endregion // Events

        #region Properties and Fields
        private int _audioPlayableCurrentIndex;
        #region Properties
        public AudioPlayable AudioPlayableCurrent
        {
            get
            {
                //#NOTE handles the case where this is a bank in a pre-build scene
                if (AudioPlayables.Count == 0)
                {
                    return null;
                }
                // Guards against an index left pointing past a list that has since shrunk.
                if (AudioPlayableCurrentIndex >= AudioPlayables.Count)
                {
                    return null;
                }

                return AudioPlayables[AudioPlayableCurrentIndex];
            }
        }

        protected int AudioPlayableCurrentIndex
        {
            get
            {
                return _audioPlayableCurrentIndex;
            }
            // Clamped into [0, Count-1]; for example, with 3 children, 5 becomes 2 and -1 becomes
            // 0. With an empty list the upper clamp leaves -1, which is why AudioPlayableCurrent
            // checks Count first.
            private set
            {
                _audioPlayableCurrentIndex = value;

                if (_audioPlayableCurrentIndex < 0)
                {
                    _audioPlayableCurrentIndex = 0;
                }
                else if (_audioPlayableCurrentIndex > AudioPlayables.Count - 1)
                {
                    _audioPlayableCurrentIndex = AudioPlayables.Count - 1;
                }
            }
        }

        /// <summary>
        /// Adds the current child to the base's active list only when a current AudioSource exists.
        /// </summary>
        protected override List<AudioPlayable> AudioPlayablesActive
        {
            get
            {
                List<AudioPlayable> results = base.AudioPlayablesActive;
                if (HasAudioSourceCurrent)
                {
                    results.Add(AudioPlayableCurrent);
                }

                return results;
            }
        }

        public override float TimeCurrent
        {
            get
            {
                if (this.AudioPlayableCurrent != null)
                {
                    return this.AudioPlayableCurrent.TimeCurrent;
                }
                else
                {
                    // -1 signals that there is no current child.
                    return -1;
                }
            }
        }

        public override void SetTimeCurrent(float timeCurrent, bool willSynchAudioSource)
        {
            AudioPlayableCurrent.SetTimeCurrent(timeCurrent, willSynchAudioSource);
        }

        public override AudioSource AudioSourceCurrent
        {
            get
            {
                if (AudioPlayableCurrent == null)
                {
                    return null;
                }
                else
                {
                    return AudioPlayableCurrent.AudioSourceCurrent;
                }
            }
        }

        public AudioTrackAsset AudioTrackAsset
        {
            get
            {
                return AudioAsset as AudioTrackAsset;
            }
        }

        /// <summary>
        /// Senses pausing only while "IsPlaying".
        /// </summary>
        public override bool IsPaused
        {
            get
            {
                return base.IsPaused;
            }
            // Sets the track's own flag first, then pushes the same state to each active child.
            set
            {
                //#PATTERN set IsPaused
                base.IsPaused = value;

                for (int index = 0; index < AudioPlayablesActive.Count; index++)
                {
                    AudioPlayablesActive[index].IsPaused = IsPaused;
                }
            }
        }
        #endregion // Properties
    	#endregion // Properties and Fields

        #region Methods
        public override float VolumeCalculated()
        {
            if (HasAudioSourceCurrent)
            {
                // The child's value is scaled by the track's own. For example, a child at 0.8 on a
                // track at 0.5 gives 0.4. Without a current source the result is -1.
                return AudioPlayableCurrent.VolumeCalculated() * Volume;
            }
            else
            {
                return -1;
            }
        }

        public override float PitchCalculated()
        {
            if (HasAudioSourceCurrent)
            {
                return AudioPlayableCurrent.PitchCalculated() * Pitch;
            }
            else
            {
                return -1;
            }
        }
            
        public override void Refresh(bool wasAssetOnValidated)
        {
            base.Refresh(wasAssetOnValidated);
        }

        /// <summary>
        /// Refuses to start unless the current child has an AudioSource.
        /// </summary>
        public override void Play()
        {
            if (HasAudioSourceCurrent)
            {
                base.Play();
            }
            else
            {
                Log.Audio.LogErrorFormat("{0}.Play() FAILED. HasAudioSourceCurrent={1}. Fix immediately.", this, HasAudioSourceCurrent);
            }
        }

        protected override void PlayedState_OnEntry()
        {
            // Every fresh play restarts from the first child.
            AudioPlayableCurrentIndex = 0;
            base.PlayedState_OnEntry();
        }

        protected override void PlayingState_OnEntry()
        {
            base.PlayingState_OnEntry();

            // Starts only the current child; later children are started from
            // AudioPlayableChild_OnPreFinished.
            if (HasPlayAudioSettingsTemporary)
            {
                AudioPlayableCurrent.Play(PlayAudioSettingsTemporary);
            }
            else
            {
                AudioPlayableCurrent.Play();
            }
        }

        protected override void LoopedState_OnEntry()
        {
            // A loop of the whole track restarts from the first child.
            AudioPlayableCurrentIndex = 0;
            Playing();
        }

        public override float Seek(float seconds)
        {
            if (HasAudioSourceCurrent)
            {
                return AudioPlayableCurrent.Seek(seconds);
            }
            else
            {
                return -1;
            }
        }

        public void SkipNext()
        {
            SkipTo(AudioPlayableCurrentIndex + 1);
        }

        /// <summary>
        /// When the current child will loop again, the index moves back one; otherwise it moves
        /// back two. For example, from index 3 that gives 2 or 1, and the clamp keeps the result at
        /// 0 or above.
        /// </summary>
        public void SkipPrevious()
        {
            if (AudioPlayableCurrent.WillLoopAgain())
            {
                SkipTo(AudioPlayableCurrentIndex - 1);
            }
            else
            {
                SkipTo(AudioPlayableCurrentIndex - 2);
            }
        }

        /// <summary>
        /// The equality check uses the requested value before clamping. From the last child,
        /// SkipNext therefore passes the check, and the clamp lands on the same child again, which
        /// is stopped and possibly restarted.
        /// </summary>
        public void SkipTo(int nextAudioPlayableIndex)
        {
            if (AudioPlayableCurrentIndex == nextAudioPlayableIndex)
            {
                throw new Exception(string.Format("Cannot SkipTo() a value of the AudioPlayableCurrentIndex of {0}", AudioPlayableCurrent));
            }

            if (HasAudioSourceCurrent)
            {
                // Both flags are captured before Stop, which changes the child's state.
                bool isPlaying = AudioPlayableCurrent.IsPlaying;
                bool willLoopAgain = AudioPlayableCurrent.WillLoopAgain();

                //When IsPaused, we have to ensure we release the AudioSource with Stop()
                if (AudioPlayableCurrent.IsPaused)
                {
                    AudioPlayableCurrent.IsPaused = false;
                }

                AudioPlayableCurrent.Stop(); 

                AudioPlayableCurrentIndex = nextAudioPlayableIndex;

                // The new child starts only if the old one was playing or was about to loop.
                if (isPlaying || willLoopAgain)
                {
                    AudioPlayableCurrent.Play();
                }
            }
        }

        /// <summary>
        /// The parameterless stop does not honor the stop settings.
        /// </summary>
        public override void Stop()
        {
            Stop(false);
        }

        public override void Stop(bool willHonorSettings)
        {
            Log.Audio.LogFormat(LogLevel.Trace, "{0}.Stop()", this);
            base.Stop(willHonorSettings);

            // Children are stopped immediately, skipping any whose CanStop is false.
            for (int audioPlayableIndex = 0; audioPlayableIndex < AudioPlayables.Count; audioPlayableIndex++)
            {
                if (AudioPlayables[audioPlayableIndex].CanStop)
                {
                    AudioPlayables[audioPlayableIndex].Stop(false);
                }
            }
        }

        protected override void Finish()
        {
            // Stops any child still prefinishing or playing, so the base finish leaves no child
            // sounding.
            for (int audioPlayablesIndex = 0; audioPlayablesIndex < AudioPlayables.Count; audioPlayablesIndex++)
            {
                if (AudioPlayables[audioPlayablesIndex].IsPrefinishing)
                {
                    //This seemed to happen in debugging cases
                    Log.Audio.LogFormat(LogLevel.Trace, "{0}.Finish(). Its understandable but rare that this is still IsPrefinishing {1}", this, AudioPlayables[audioPlayablesIndex]);
                    AudioPlayables[audioPlayablesIndex].Stop();
                }
                else if (AudioPlayables[audioPlayablesIndex].IsPlaying)
                {
                    Log.Audio.LogWarningFormat("{0}.Finish(). Why is this child {1} still playing?. Maybe its ok!", this, AudioPlayables[audioPlayablesIndex].AssetName);
                    AudioPlayables[audioPlayablesIndex].Stop();
                }
            }

            base.Finish();
        }

        public override string ToString()
        {
            ToStringObject results = new ToStringObject(this, true);
            results.AddMember("AudioTrackAsset", AudioTrackAsset.name);

            return results.ToString();
        }

        protected override void AudioPlayableChild_OnPreFinished(AudioPlayable audioPlayable)
        {
            base.AudioPlayableChild_OnPreFinished(audioPlayable);

            Log.Audio.LogFormat(LogLevel.Debug, "{0}.AudioPlayableChild_OnPreFinished(). AudioPlayableCurrentIndex={1} vs. AudioPlayables.Count-1= {2}", this, AudioPlayableCurrentIndex, AudioPlayables.Count-1);
            // When the track has been stopped, the index resets instead of advancing. At the last
            // child it runs LoopCheck. Otherwise the next child starts directly through
            // PlayingState_OnEntry. For example, with 3 children, index 0 moves to 1 and starts
            // it, and index 2 runs LoopCheck.
            if (HasStopped)
            {
                AudioPlayableCurrentIndex = 0;
            }
            else if (AudioPlayableCurrentIndex >= AudioPlayables.Count-1)
            {
                AudioPlayableCurrentIndex = AudioPlayables.Count-1;
                LoopCheck();
            }
            else
            {
                AudioPlayableCurrentIndex += 1;

                PlayingState_OnEntry();
            }
        }

        protected override void AudioPlayableChild_OnFinished(AudioPlayable audioPlayable)
        {
            base.AudioPlayableChild_OnFinished(audioPlayable);

            // The track finishes once the count of finished children reaches the child count. The
            // event then fires for every child, including the last.
            int childrenHasFinishedCount = AudioPlayables.Count(ap => ap.HasFinished);
            Log.Audio.LogFormat(LogLevel.Trace, "{0}.AudioPlayable_OnFinished() of {1} and childrenHasFinishedCount={2}", GetType(), audioPlayable.AssetName, childrenHasFinishedCount);
            if (childrenHasFinishedCount >= AudioPlayables.Count)
            {
                Finish();
            }

            OnChildFinishComplete.Invoke(audioPlayable);
        }
        #endregion // Methods
    }
}
