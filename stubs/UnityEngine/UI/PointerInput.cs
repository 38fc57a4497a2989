// Stand-in for the pointer side of UnityEngine.EventSystems that the UI needs: IPointerClickHandler, the drag delta of
// PointerEventData, and PointerInput, the host's part (not Unity API): what the EventSystem's input module does when
// a finger taps an object. Each event goes, as ExecuteEvents.ExecuteHierarchy sends it, to the nearest object from the
// target up that has an active and enabled handler for it.
using System;
using System.Linq;

namespace UnityEngine.EventSystems
{
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

	public partial class PointerEventData
	{
		public Vector2 delta { get; set; }
	}

	public static class PointerInput
	{
		/// <summary>Taps the object: enter, down, up, click, exit. False when it is not active or nothing handles the tap.</summary>
		public static bool Click(GameObject target)
		{
			if (target == null || !target.activeInHierarchy)
			{
				return false;
			}
			var eventData = new PointerEventData { button = PointerEventData.InputButton.Left };
			bool isHandled = Send<IPointerEnterHandler>(target, h => h.OnPointerEnter(eventData));
			isHandled |= Send<IPointerDownHandler>(target, h => h.OnPointerDown(eventData));
			isHandled |= Send<IPointerUpHandler>(target, h => h.OnPointerUp(eventData));
			isHandled |= Send<IPointerClickHandler>(target, h => h.OnPointerClick(eventData));
			isHandled |= Send<IPointerExitHandler>(target, h => h.OnPointerExit(eventData));
			return isHandled;
		}

		private static bool Send<T>(GameObject target, Action<T> send) where T : IEventSystemHandler
		{
			for (Transform t = target.transform; t != null; t = t.parent)
			{
				var handlers = t.gameObject.GetComponents<T>().Where(h => h is Behaviour b && b.isActiveAndEnabled).ToArray();
				if (handlers.Length > 0)
				{
					foreach (var handler in handlers) send(handler);
					return true;
				}
			}
			return false;
		}
	}
}
