using System;
using UnityEngine.Events;

namespace NORLAFEN.Components.Utilities.Tickable
{
	/// <summary>Raised with the tickable that was registered or unregistered.</summary>
	[Serializable]
	public class TickableEvent : UnityEvent<ITickable>
	{
	}
}
