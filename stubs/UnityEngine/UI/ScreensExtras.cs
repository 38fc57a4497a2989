// Stand-in for the parts of UnityEngine.UI that the game's screens call: InputField (keeps its text), ScrollRect's
// viewport, ToggleGroup (a toggle of the group that turns on turns the others off), the vertical layout group with
// LayoutRebuilder (stacks the children from the top, spacing between them) and Canvas (rects are worked out when
// read: nothing waits for an update).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		public string text { get; set; } = "";
	}

	public partial class ScrollRect
	{
		[SerializeField] private RectTransform _viewport;
		public RectTransform viewport { get => _viewport; set => _viewport = value; }
	}

	public class ToggleGroup : UIBehaviour
	{
		private readonly List<Toggle> _toggles = new List<Toggle>();

		internal void Register(Toggle toggle) => _toggles.Add(toggle);

		internal void NotifyToggleOn(Toggle toggle)
		{
			foreach (Toggle other in _toggles.ToArray())
			{
				if (other != toggle) other.isOn = false;
			}
		}
	}

	public partial class Toggle
	{
		private ToggleGroup _group;

		public ToggleGroup group
		{
			get => _group;
			set
			{
				_group = value;
				value?.Register(this);
				if (_isOn) value?.NotifyToggleOn(this);
			}
		}
	}

	public abstract class LayoutGroup : UIBehaviour
	{
		internal abstract void Layout();
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing { get; set; }
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
		internal override void Layout()
		{
			float y = 0f;
			foreach (Transform child in transform)
			{
				if (!(child is RectTransform rect) || !child.gameObject.activeSelf) continue;
				float height = rect.rect.height;
				rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, -y - height * (1f - rect.pivot.y));
				y += height + spacing;
			}
		}
	}

	public static class LayoutRebuilder
	{
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
		{
			foreach (LayoutGroup group in layoutRoot.GetComponentsInChildren<LayoutGroup>())
			{
				group.Layout();
			}
		}
	}
}

namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public static void ForceUpdateCanvases()
		{
		}
	}
}
