/*
 * Groups debug displays under one named slice header. AddDisplay reparents each display into the
 * layout group and records it. Resize runs after all displays are added: it sums their heights
 * plus spacing, sets the content area to that total, and grows the slice, its parent cell and this
 * object to fit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NORLAFEN.Components.UI;
using TMPro;

namespace NORLAFEN.Venus
{
	public class DebugCategoryDisplay : MonoBehaviour 
	{
		[SerializeField]
		private TextMeshProUGUI _categoryNameLabel;

		[SerializeField]
		private Slice _categoryToggleSlice;

		[SerializeField]
		private HorizontalLayoutGroup _displayContent;

		private List<RectTransform> _displayRects = new List<RectTransform>();

		/// <summary>
		/// The label text is also the key that DebugMenuSlice matches categories by. Setting it
		/// also sets the title on the SOSlice component of the toggle slice.
		/// </summary>
		public string CategoryName
		{
			get
			{
				return _categoryNameLabel.text;
			}
			set
			{
				_categoryNameLabel.text = value;
				_categoryToggleSlice.GetComponent<SOSlice>().Title = value;
			}
		}

		public void AddDisplay( RectTransform rect )
		{
			rect.SetParent( _displayContent.transform );
			// SetParent keeps world scale by default, so local scale is reset to one after
			// reparenting.
			rect.localScale = Vector3.one;
			_displayRects.Add ( rect );
		}

		public void Resize()
		{
			float height = 0f;
			foreach( var rect in _displayRects )
			{
				// Spacing is added once per display, including after the last one: two 40-high
				// displays with spacing 10 give 100.
				height += rect.rect.height + _displayContent.spacing;
			}

			RectTransform displayContentRect = _displayContent.transform as RectTransform;
			displayContentRect.sizeDelta = new Vector2( displayContentRect.sizeDelta.x, height );

			// With no displays, only the content area is changed, and it is set to zero height.
			if( _displayRects.Count > 0 )
			{
				var layoutTransform = _categoryToggleSlice.transform as RectTransform;
				// Adds to the slice's current height rather than setting it from a fixed base.
				layoutTransform.sizeDelta = new Vector2( layoutTransform.sizeDelta.x, layoutTransform.rect.height + height );

				var cellSizeTransform = _categoryToggleSlice.transform.parent as RectTransform;
				cellSizeTransform.sizeDelta = new Vector2( cellSizeTransform.sizeDelta.x, layoutTransform.rect.height + height );

				var thisRectTransform = transform as RectTransform;
				// This object's height becomes the cell height minus the display content height.
				thisRectTransform.sizeDelta = new Vector2( thisRectTransform.sizeDelta.x, cellSizeTransform.sizeDelta.y - displayContentRect.sizeDelta.y );
			}
		}
	} 
}
