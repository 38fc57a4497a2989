// Stand-in for UnityEngine.UI's interactive components: Selectable (interactable), Button (raises onClick when clicked
// while interactable) and ScrollRect (a drag moves its content). Pointer events reach them as PointerInput sends them.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public partial class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;

		public bool IsInteractable() => interactable && isActiveAndEnabled;
	}

	public partial class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left && IsInteractable())
			{
				onClick.Invoke();
			}
		}
	}

	public partial class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public RectTransform content { get; set; }

		public virtual void OnBeginDrag(PointerEventData eventData) { }

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (content != null)
			{
				content.anchoredPosition += eventData.delta;
			}
		}

		public virtual void OnEndDrag(PointerEventData eventData) { }
	}
}
