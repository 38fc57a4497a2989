/*
 * Timer for an intro storyboard: after a set time it raises DidWatchIntro once, and later it
 * deactivates and destroys its own object.
 */
using NORLAFEN.Common;
using NORLAFEN.Components.Pooling;
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.Venus
{
    public class StoryboardHelper : MonoBehaviour
    {
        public UnityEvent DidWatchIntro;

        [SerializeField, Tooltip("Seconds before we mark as watched."), Range(0f, 1000f)]
        private float _markAsWatchedDuration = 1f;

        [SerializeField, Tooltip("Seconds before destroying this gameObject. Values less than MarkAsWatchedDuration will be ignored."), Range(0f, 1000f)]
        private float _selfDestructDuration = 1f;

        private float _startTime = -1f;
        private bool _didFireWatchedEvent = false;

        private void Awake()
        {
            // Start time is taken in Awake, so both durations count from when the object wakes.
            _startTime = Time.time;
        }

        public void Update()
        {
            // Firing and self-destruct are joined by else-if, so destruction comes at the earliest
            // one frame after the event. A self-destruct time below the watched time therefore
            // destroys the object on the frame after firing.
            if (_didFireWatchedEvent == false && Time.time >= _startTime + _markAsWatchedDuration)
            {
                if (DidWatchIntro != null)
                {
                    DidWatchIntro.Invoke();
                }

                _didFireWatchedEvent = true;
            }
            else if (_didFireWatchedEvent == true && Time.time >= _startTime + _selfDestructDuration)
            {
                gameObject.SetActive(false);
                UnityEngine.Object.Destroy(gameObject);
            }
        }
    }
}
