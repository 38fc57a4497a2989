/*
 * Chooses an AudioMixerSnapshot from a list by comparing an intensity value with each entry's
 * threshold, then transitions the mixer to it. Refresh runs on Start, on OnValidate and on each
 * Intensity assignment, and only records a target index and transition time. Update applies the
 * target to the mixer once, when it differs from the current index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace NORLAFEN.Components.Audio.Components
{
    public class AudioSnapshotsTrigger : MonoBehaviour
    {
        private const int DefaultIndex = 0;

        [SerializeField]
        private AudioMixer _audioMixer;

        [Range(0f, 1f), SerializeField]
        private float _intensity = 1f;

        [SerializeField]
        private List<AudioMixerSnapshotEntry> _audioMixerSnapshotEntries;

        /// <summary>
        /// -1 means nothing has been chosen or applied yet. CurrentAudioMixerSnapshot needs
        /// _indexCurrent to have been set by Update first.
        /// </summary>
        private int _indexCurrent = -1;
        private int _indexTarget = -1;
        private float _transitionTimeTarget = -1f;

        /// <summary>
        /// Set after the first successful pick; from then on the entry-0 fallback no longer
        /// applies.
        /// </summary>
        private bool _hasUsedDefaultIndex;

        //----------------------------------------------

        #region Lifecycle Methods

        protected void Start()
        {
            Refresh();
        }

        protected void OnValidate()
        {
            Refresh();
        }

        protected void Refresh()
        {
            // Entries are ordered by their own CompareTo before the search.
            _audioMixerSnapshotEntries.Sort((a, b) => { return a.CompareTo(b); });

            if (_audioMixerSnapshotEntries != null)
            {
                // Searching from the end, the first entry whose Intensity is at or below the
                // current intensity wins. Example with sorted entries at 0.2 and 0.6: intensity
                // 0.7 picks index 1 and 0.4 picks index 0. On the first pick only, an intensity at
                // or below entry 0's threshold picks entry 0 with no transition time. Later, an
                // intensity below every threshold picks nothing and keeps the previous target.
                for (int i = _audioMixerSnapshotEntries.Count - 1; i >= 0; i--)
                {
                    AudioMixerSnapshotEntry entry = _audioMixerSnapshotEntries[i];

                    float transitionTime;

                    if (_hasUsedDefaultIndex == false && _intensity <= _audioMixerSnapshotEntries[DefaultIndex].Intensity)
                    {
                        transitionTime = 0f;
                        TransitionTo(DefaultIndex, transitionTime);
                        _hasUsedDefaultIndex = true;
                        break;
                    }

                    transitionTime = entry.TransitionTime;

                    if (_intensity >= entry.Intensity)
                    {
                        TransitionTo(i, transitionTime);
                        _hasUsedDefaultIndex = true;
                        break;
                    }
                }
            }
        }

        protected void Update()
        {
            // The mixer is called only when the target changes, so repeated Refresh calls with the
            // same result don't restart the transition.
            if ((_indexCurrent != _indexTarget) && (_indexTarget != -1))
            {
                _indexCurrent = _indexTarget;
                _audioMixerSnapshotEntries[_indexCurrent].AudioMixerSnapshot.TransitionTo(_transitionTimeTarget);
            }
        }

        #endregion Lifecycle Methods

        //----------------------------------------------

        public float Intensity
        {
            get { return _intensity; }
            set
            {
                _intensity = value;
                Refresh();
            }
        }

        public AudioMixerSnapshot CurrentAudioMixerSnapshot => _audioMixerSnapshotEntries[_indexCurrent].AudioMixerSnapshot;

        //----------------------------------------------

        #region Assistant Methods

        private void TransitionTo(int index, float transitionTime)
        {
            _indexTarget = index;
            _transitionTimeTarget = transitionTime;
        }

        #endregion Assistant Methods
    }
}
