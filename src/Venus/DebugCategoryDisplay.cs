/*
 * Stacks debug displays under a header in a vertical layout, then sizes the outer rect to their
 * summed heights; call Resize after adding displays.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace NORLAFEN.Venus
{
	public class DebugCategoryDisplay : MonoBehaviour
	{
		[SerializeField] private RectTransform _sizeTransform = default;
		[SerializeField] private VerticalLayoutGroup _content = default;
		[SerializeField] private TextMeshProUGUI _headerLabel = default;

		private List<RectTransform> _displays = new List<RectTransform>();
		private string _categoryName = "Unnamed Category";
		
		public string CategoryName
		{
			get => _categoryName;
			set
			{
				_categoryName = value;
				_headerLabel.text = _categoryName;
			}
		}

		public void AddDisplay(RectTransform display)
		{
			display.SetParent(_content.transform);
			// SetParent keeps world scale by default, which can change local scale, so it is reset
			// to one.
			display.transform.localScale = Vector3.one;
			_displays.Add(display);
		}

		public void Resize()
		{
			float totalHeight = _headerLabel.rectTransform.rect.height;
			foreach (var display in _displays)
			{
				// Spacing is added once per display: with a header of 30, and two displays of 40
				// with spacing 5, the total is 30+45+45=120.
				totalHeight += display.rect.height + _content.spacing;
			}

			_sizeTransform.sizeDelta = new Vector2(_sizeTransform.sizeDelta.x, totalHeight);
		}
	}
}
