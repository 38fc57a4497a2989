using System;
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.Components.Utilities
{
    /// <summary>The player's gestures, from the first touch or else the mouse: swipes in four directions and single taps.</summary>
    public class NorlafenInput : SingletonMonoBehaviour<NorlafenInput>
    {
        [Serializable]
        public class SwipeEvent : UnityEvent<SwipeDir> { }

        [Tooltip("How far a finger moves to make a swipe, in inches")]
        [SerializeField] private float _swipeDistance = 0.2f;
        [Tooltip("The longest press that is still a tap, in seconds")]
        [SerializeField] private float _maxTapDuration = 0.3f;

        public SwipeEvent OnSwipe = new SwipeEvent();
        public event Action OnSingleTap;

        private Vector2 _gestureStart;
        private float _gestureStartTime;
        private bool _gestureSwiped;

        private void Update()
        {
            if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);
                TrackGesture(touch.phase == TouchPhase.Began, touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled, touch.position);
            }
            else if (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
            {
                TrackGesture(Input.GetMouseButtonDown(0), Input.GetMouseButtonUp(0), Input.mousePosition);
            }
        }

        private void TrackGesture(bool began, bool ended, Vector2 position)
        {
            if (began)
            {
                _gestureStart = position;
                _gestureStartTime = Time.unscaledTime;
                _gestureSwiped = false;
            }

            Vector2 delta = position - _gestureStart;
            if (!_gestureSwiped && delta.magnitude >= _swipeDistance * Screen.dpi)
            {
                _gestureSwiped = true;
                if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
                    OnSwipe.Invoke(delta.x < 0 ? SwipeDir.Left : SwipeDir.Right);
                else
                    OnSwipe.Invoke(delta.y < 0 ? SwipeDir.Down : SwipeDir.Up);
            }

            if (ended && !_gestureSwiped && Time.unscaledTime - _gestureStartTime <= _maxTapDuration)
            {
                OnSingleTap?.Invoke();
            }
        }
    }
}
