/*
 * Single-entry form of AudioPlayableMultiTrigger: it keeps one serialized
 * AudioPlayableTriggerObject and, through Setup, makes it the only item of the inherited list.
 * Setup runs on Reset and on every OnValidate. It defaults the entry's Target to this GameObject
 * and hides the entry's enabled field in the editor.
 */
using JetBrains.Annotations;
using NORLAFEN.Components.Events;
using NORLAFEN.Components.Logging;
using UnityEngine;
using UnityEngine.Events;
using NORLAFEN.Components.Utilities;

namespace NORLAFEN.Components.Audio.Components
{
    [UsedImplicitly, HelpURL("https://wiki.example/display/TOOL/Audio+Component+-+NonCoder+User+Manual")]
    public class AudioPlayableTrigger : AudioPlayableMultiTrigger
    {
        /// <summary>
        /// Set by Reset so that the next OnValidate clears Target, which Setup then points back at
        /// this GameObject.
        /// </summary>
        private bool wasJustRest;

        [SerializeField]
        protected AudioPlayableTriggerObject _audioPlayableTrigger = new AudioPlayableTriggerObject();

        //----------------------------------------------

        #region Lifecycle Methods

        protected void Reset()
        {
            wasJustRest = true;
            Setup();
        }

        protected virtual void OnValidate()
        {
            if (wasJustRest)
            {
                wasJustRest = false;
                _audioPlayableTrigger.Target = null;
            }
            Setup();
        }

        protected void Setup()
        {
            if (_audioPlayableTrigger.Target == null)
            {
                _audioPlayableTrigger.Target = gameObject;
            }

            // The inherited list is rebuilt on each call, so it never holds more than this one
            // entry.
            AudioPlayableTriggerList.Clear();
            AudioPlayableTriggerList.Add(_audioPlayableTrigger);

            if (_audioPlayableTrigger.IsEnabledFieldShownInEditor)
            {
                _audioPlayableTrigger.IsEnabledFieldShownInEditor = false;
            }
        }
        #endregion Lifecycle Methods

        //----------------------------------------------

        [SerializeField]
        public AudioPlayable AudioPlayable
        {
            get
            {
                // Null when there is no trigger object; otherwise the entry's AudioPlayable.
                if (_audioPlayableTrigger == null)
                {
                    return null;
                }

                return _audioPlayableTrigger.AudioPlayable;
            }
        }
    }
}
