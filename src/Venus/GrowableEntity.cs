/*
 * Holds a tier counter capped at _maxTier and raises OnTierChanged with the old and new values
 * only when the stored tier actually changes.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.Venus
{
	public class GrowableEntity : MonoBehaviour
	{
		[Serializable]
		public class OnTierChangedEvent : UnityEvent<TierChangedEventArgs>
		{
		}

		public struct TierChangedEventArgs
		{
			/// <summary>
			/// Receives the tier held before the change.
			/// </summary>
			public int PreviousColor;
			public int NewTier;
		}

		public OnTierChangedEvent OnTierChanged;

		private int _tier = 0;

		[SerializeField] private int _maxTier = 3;

		public int Tier
		{
			get
			{
				return _tier;
			}

			set
			{
				// Only the upper bound is enforced. Setting 5 with _maxTier 3 stores 3, and
				// negative values pass through. Setting the current tier raises nothing.
				int newTier = Mathf.Min(_maxTier, value);
				if (_tier != newTier)
				{
					int oldTier = _tier;
					_tier = newTier;
					OnTierChanged.Invoke(new TierChangedEventArgs { PreviousColor = oldTier, NewTier = _tier });
				}
			}
		}
	}
}
