using System.Collections;
using System.Collections.Generic;
using NORLAFEN.Components.Audio;
using NORLAFEN.Components.Utilities;
using UnityEngine;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// Shared asset that pools one playable per audio clip on the default audio location.
    /// </summary>
    [CreateAssetMenu(menuName = "Venus/Systems/PickupAudioSystem")]
    public class PickupAudioSystem : NORLAFEN.Common.ScriptableObjectSystem
    {
        /// <summary>
        /// Pool size at which eviction starts. The queue can stay larger while its entries are
        /// still playing.
        /// </summary>
        private const int MaxPlayables = 8;
        private class AudioSamplePlayable
        {
            public AudioSampleAsset Sample;
            public AudioPlayable Playable;
            /// <summary>
            /// Starts at 0, so the first play only passes once Time.time exceeds the dupe window.
            /// </summary>
            public float LastPlayTime;
        }

        private AudioLocation _audioLocation = null;

        [Tooltip("If two requests to play the same sample is requested within this duration (in seconds) then the second request will be ignored.")]
        [SerializeField] private float _avoidDupePlaybackDuration = 0.06f;
        private Queue<AudioSamplePlayable> _samplePlayables = new Queue<AudioSamplePlayable>();

        public void Play(AudioSampleAsset audioSampleAsset)
        {
            // The location is fetched from the AudioManager singleton on first use, not when the
            // asset loads.
            if (_audioLocation == null)
            {
                _audioLocation = SingletonMonoBehaviour<AudioManager>.Instance.GetDefaultAudioLocation();
            }

            // Eviction runs before the lookup. If the evicted entry held this clip, a fresh
            // playable is created with LastPlayTime 0.
            Cleanup();
            AudioSamplePlayable audioSamplePlayable = GetAudioSamplePlayable(audioSampleAsset);

            //Unity AudioSource doesn't allow the same sample to be played for a certain timeframe.
            // This is because the positional info will be overwritten. 
            // For some audio samples (like the coin pickup sound that plays at the player's position), this is undesired. 
            // So we're doing some custom logic to prevent the same audio sample playing within a small time window.
            float timeSinceLastPlayback = Time.time - audioSamplePlayable.LastPlayTime;
            // With 0.06, plays at 1.00 and 1.05 are collapsed into one, while a play at 1.07 goes
            // through.
            if (timeSinceLastPlayback > _avoidDupePlaybackDuration)
            {
                audioSamplePlayable.Playable.Play();
                audioSamplePlayable.LastPlayTime = Time.time;
            }
        }

        private AudioSamplePlayable GetAudioSamplePlayable(AudioSampleAsset audioSampleAsset)
        {
            // Try to find an existing instance of the variation first.
            foreach (AudioSamplePlayable item in _samplePlayables)
            {
                // Entries are matched by AudioClip, not by asset. Two assets sharing a clip share
                // one playable and one dupe window.
                if (item.Sample.AudioClip == audioSampleAsset.AudioClip)
                {
                    return item;
                }
            }

            //We didn't find an existing instance, so create one
            AudioSamplePlayable newSamplePlayable = new AudioSamplePlayable();
            newSamplePlayable.Sample = audioSampleAsset;
            newSamplePlayable.Playable = _audioLocation.CreateNewAudioPlayable(audioSampleAsset);

            _samplePlayables.Enqueue(newSamplePlayable);
            return newSamplePlayable;
        }

        /// <summary>
        /// Inspects at most one entry per Play call, taken from the front of the queue.
        /// </summary>
        private void Cleanup()
        {
            if (_samplePlayables.Count == 0)
            {
                return;
            }

            // With fewer than 8 entries nothing is evicted. At 8 or more, the oldest entry is
            // checked.
            if (_samplePlayables.Count < MaxPlayables)
            {
                return;
            }

            //Round robin cleanup
            AudioSamplePlayable audioSamplePlayable = _samplePlayables.Dequeue();

            float timeSinceLastPlayback = Time.time - audioSamplePlayable.LastPlayTime;
            // An entry is disposed only if it is idle and outside the dupe window. Otherwise it
            // moves to the back of the queue.
            if (!audioSamplePlayable.Playable.IsPlaying && timeSinceLastPlayback > _avoidDupePlaybackDuration)
            {
                //This one is eligible for cleanup
                //  Note that we DO NOT re-queue it, because we want to allow new instances to be created when needed.
                audioSamplePlayable.Playable.Dispose();
                audioSamplePlayable.Sample = null;
            }
            else
            {
                //Ok, well this one is still playing. We'll re-check it later.
                _samplePlayables.Enqueue(audioSamplePlayable);
            }
        }
    }
}
