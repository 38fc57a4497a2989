// Stand-in for UnityEngine's RectTransform (it replaces the GameObject's Transform when added, as in Unity; the
// anchored position is the local position, and the rect follows the parent's rect, the anchors and the size delta)
// and CanvasGroup (keeps its alpha).
using System;

namespace UnityEngine
{
	public partial class RectTransform : Transform
	{
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

		public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }

		public Rect rect
		{
			get
			{
				Vector2 size = sizeDelta;
				if (parent is RectTransform p)
				{
					size += Vector2.Scale(p.rect.size, anchorMax - anchorMin);
				}
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}

		internal void CopyRect(RectTransform source)
		{
			anchorMin = source.anchorMin;
			anchorMax = source.anchorMax;
			pivot = source.pivot;
			sizeDelta = source.sizeDelta;
		}
	}

	public sealed partial class GameObject
	{
		/// <summary>The Transform, replaced by one of the given Transform type first if it is of another.</summary>
		internal Transform UseTransformOf(Type type)
		{
			Transform old = transform;
			if (type.IsInstanceOfType(old))
			{
				return old;
			}
			var t = (Transform)Activator.CreateInstance(type, true);
			t._gameObject = this;
			t._parent = old._parent;
			if (t._parent != null)
			{
				t._parent._children[t._parent._children.IndexOf(old)] = t;
			}
			t._children.AddRange(old._children);
			foreach (var child in t._children) child._parent = t;
			t.localPosition = old.localPosition;
			t.localRotation = old.localRotation;
			t.localScale = old.localScale;
			_components[0] = t;
			old._destroyed = true;
			return t;
		}
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
	}
}
