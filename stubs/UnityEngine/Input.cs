// Stand-in for UnityEngine's input: Input (touches, the mouse, keys), Touch, TouchPhase and KeyCode. The device is a
// queue that the host fills (the start, from typed lines); each frame takes its next step. As on a phone, the first
// touch also drives the mouse (Unity's Input.simulateMouseWithTouches).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { None = 0, Escape = 27, F = 102, S = 115, T = 116 }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		private static readonly Queue<(Touch? touch, KeyCode key)> s_steps = new Queue<(Touch?, KeyCode)>();
		private static int s_frame = -1;
		private static Touch? s_touch;
		private static KeyCode s_key;
		private static Vector3 s_mousePosition;

		/// <summary>Host side (not Unity API): the first finger's state in the next free frame.</summary>
		public static void QueueTouch(TouchPhase phase, Vector2 position) => s_steps.Enqueue((new Touch { phase = phase, position = position }, KeyCode.None));

		/// <summary>Host side (not Unity API): a key pressed in the next free frame.</summary>
		public static void QueueKey(KeyCode key) => s_steps.Enqueue((null, key));

		private static void Sync()
		{
			if (s_frame == Time.frameCount) return;
			s_frame = Time.frameCount;
			(s_touch, s_key) = s_steps.Count > 0 ? s_steps.Dequeue() : (null, KeyCode.None);
			if (s_touch.HasValue) s_mousePosition = s_touch.Value.position;
		}

		public static int touchCount { get { Sync(); return s_touch.HasValue ? 1 : 0; } }
		public static Touch[] touches { get { Sync(); return s_touch.HasValue ? new[] { s_touch.Value } : new Touch[0]; } }
		public static Touch GetTouch(int index) => touches[index];
		public static Vector3 mousePosition { get { Sync(); return s_mousePosition; } }
		public static bool GetMouseButtonDown(int button) => MousePhase(button) == TouchPhase.Began;
		public static bool GetMouseButton(int button) => MousePhase(button) is TouchPhase p && p != TouchPhase.Ended && p != TouchPhase.Canceled;
		public static bool GetMouseButtonUp(int button) => MousePhase(button) is TouchPhase p && (p == TouchPhase.Ended || p == TouchPhase.Canceled);
		public static bool GetKeyDown(KeyCode key) { Sync(); return key != KeyCode.None && s_key == key; }

		private static TouchPhase? MousePhase(int button)
		{
			Sync();
			return button == 0 ? s_touch?.phase : null;
		}
	}
}
