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
		[SerializeField] private RectTransform _content;
		public RectTransform content { get => _content; set => _content = value; }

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

namespace UnityEngine.UI
{
	/// <summary>A toggle: a click flips isOn, and a change of isOn raises onValueChanged.</summary>
	public partial class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		private bool _isOn;
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

		public bool isOn
		{
			get => _isOn;
			set
			{
				if (_isOn == value) return;
				_isOn = value;
				if (value) _group?.NotifyToggleOn(this);
				onValueChanged.Invoke(value);
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left && IsInteractable())
			{
				isOn = !isOn;
			}
		}
	}

	/// <summary>A slider: its value stays between minValue and maxValue, and a change raises onValueChanged.</summary>
	public partial class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		private float _value, _minValue, _maxValue = 1f;
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public float minValue { get => _minValue; set { _minValue = value; this.value = _value; } }
		public float maxValue { get => _maxValue; set { _maxValue = value; this.value = _value; } }
		public float normalizedValue { get => Mathf.InverseLerp(_minValue, _maxValue, _value); set => this.value = Mathf.Lerp(_minValue, _maxValue, value); }

		public float value
		{
			get => _value;
			set
			{
				float clamped = Mathf.Clamp(value, _minValue, _maxValue);
				if (_value == clamped) return;
				_value = clamped;
				onValueChanged.Invoke(clamped);
			}
		}
	}
}
