using System.Collections.Generic;
using UnityEngine;

namespace NORLAFEN.Components.Utilities.Tickable
{
	/// <summary>
	/// Ticks the registered <see cref="ITickable"/>s once per frame, after the Updates, with the frame's delta time.
	/// </summary>
	public class TickableScheduler : SingletonMonoBehaviour<TickableScheduler>
	{
		private readonly List<ITickable> _registeredTickables = new List<ITickable>();
		private bool _isApplicationFocused = true;
		private bool _isApplicationPaused;

		[HideInInspector]
		public TickableEvent OnRegisteredTickablesChanged = new TickableEvent();

		/// <summary>Makes sure the scheduler exists.</summary>
		public static TickableScheduler Instantiate()
		{
			return Instance;
		}

		public void RegisterTickable(ITickable tickable)
		{
			_registeredTickables.Add(tickable);
			OnRegisteredTickablesChanged.Invoke(tickable);
		}

		public void UnregisterTickable(ITickable tickable)
		{
			if (_registeredTickables.Remove(tickable))
			{
				OnRegisteredTickablesChanged.Invoke(tickable);
			}
		}

		public bool HasRegisteredTickable(ITickable tickable)
		{
			return _registeredTickables.Contains(tickable);
		}

		protected void LateUpdate()
		{
			foreach (ITickable tickable in _registeredTickables.ToArray())
			{
				if (tickable.IsTickable && _registeredTickables.Contains(tickable))
				{
					tickable.OnTick(_isApplicationFocused, _isApplicationPaused, Time.deltaTime);
				}
			}
		}

		protected void OnApplicationFocus(bool hasFocus)
		{
			_isApplicationFocused = hasFocus;
		}

		protected void OnApplicationPause(bool pauseStatus)
		{
			_isApplicationPaused = pauseStatus;
		}
	}
}
