/*
 * Keeps a UI Selectable's interactable state in step with the entries of an
 * AudioPlayableMultiTrigger. Setup finds the multi-trigger on the same GameObject when none is
 * assigned. Start waits for that component's OnInitialized, or runs at once if it already fired,
 * then subscribes to each entry's AudioPlayable.OnStateChanged. Every state change recomputes
 * interactable from the entries that target this GameObject, and OnDestroy removes those
 * subscriptions.
 */
using NORLAFEN.Components.Events;
using NORLAFEN.Components.Logging;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace NORLAFEN.Components.Audio.Components
{
    public class AudioPlayableTriggerToggler : MonoBehaviour
    {
        [SerializeField]
        private AudioPlayableMultiTrigger _audioPlayableMultiTrigger;

        //----------------------------------------------

        #region Lifecycle Methods

        protected void Reset()
        {
            Setup();
        }

        protected void OnValidate()
        {
            Setup();
        }

        protected void Start()
        {
            Setup();

            // FYI, AddComponent<AudioPlayableTriggerToggler>() doesn't serialize private references, so _audioPlayableMultiTrigger can be null after calling AddComponent
            if (_audioPlayableMultiTrigger == null)
            {
                // Without a multi-trigger, Start stops with a MissingComponentException naming the
                // expected type.
                throw new UnityEngine.MissingComponentException(typeof(AudioPlayableMultiTrigger).Name);
            }

            // OnInitialized fires only once, so a component that is already initialized is handled
            // directly rather than by waiting for the event.
            if (_audioPlayableMultiTrigger.IsInitialized == false)
            {
                _audioPlayableMultiTrigger.OnInitialized.AddListener(AudioPlayableTriggers_OnInitialized);
            }
            else
            {
                AudioPlayableTriggers_OnInitialized(_audioPlayableMultiTrigger);
            }
        }

        protected void Setup()
        {
            // An inspector assignment is kept; the lookup only fills an empty reference.
            if (_audioPlayableMultiTrigger == null)
            {
                AudioPlayableMultiTrigger audioPlayableMultiTrigger = gameObject.GetComponent<AudioPlayableMultiTrigger>();
                if (audioPlayableMultiTrigger != null)
                {
                    _audioPlayableMultiTrigger = audioPlayableMultiTrigger;
                }
            }
        }

        protected void OnDestroy()
        {
            foreach (AudioPlayableTriggerObject audioPlayableTrigger in _audioPlayableMultiTrigger.AudioPlayableTriggerList)
            {
                if (audioPlayableTrigger != null)
                {
                    if (audioPlayableTrigger.AudioPlayable != null)
                    {
                        audioPlayableTrigger.AudioPlayable.OnStateChanged.RemoveListener(AudioPlayable_OnStateChanged);
                    }
                }
            }
        }
        #endregion Lifecycle Methods

        private void AudioPlayableTriggers_OnInitialized(AudioPlayableMultiTrigger audioPlayableTriggers)
        {
            foreach (AudioPlayableTriggerObject audioPlayableTrigger in _audioPlayableMultiTrigger.AudioPlayableTriggerList)
            {
                // Each entry's AudioPlayable must exist once the multi-trigger is initialized. The
                // immediate call sets the starting state.
                audioPlayableTrigger.AudioPlayable.OnStateChanged.AddListener(AudioPlayable_OnStateChanged);
                AudioPlayable_OnStateChanged(audioPlayableTrigger.AudioPlayable);
            }
        }

        /// <summary>
        /// The argument is unused, since every change re-evaluates all entries. Interactable stays
        /// true only if every entry targeting this GameObject can perform its action. Example: two
        /// entries on this button, one with CanPerformAction false, make it non-interactable.
        /// Entries targeting other objects are ignored, and without a Selectable nothing changes.
        /// </summary>
        private void AudioPlayable_OnStateChanged(AudioPlayable audioPlayable)
        {
            var isInteractable = true;

            foreach (AudioPlayableTriggerObject audioPlayableTrigger in _audioPlayableMultiTrigger.AudioPlayableTriggerList)
            {
                // NOTE: There may be multiple AudioPlayableTrigger's targetting the same gameObject...
                if (audioPlayableTrigger.Target == gameObject)
                {
                    if (isInteractable && !audioPlayableTrigger.CanPerformAction)
                    {
                        isInteractable = audioPlayableTrigger.CanPerformAction;
                    }
                }
            }

            var selectable = gameObject.GetComponent<Selectable>();
            if (selectable != null)
            {
                selectable.interactable = isInteractable;
            }
        }
    }
}
