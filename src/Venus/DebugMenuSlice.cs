/*
 * Builds the debug menu when its Slice initializes. Every DebugEntry component on the same object
 * is asked to add its displays, then the content is resized once. Each display is instantiated
 * from a prefab, built, and placed in a category. That category is found by name or created on
 * first use, so categories appear in the order they are first referenced. ResizeContent resizes
 * each category and sizes the scroll content to their total height.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NORLAFEN.Components.UI;

namespace NORLAFEN.Venus
{
	public class DebugMenuSlice : MonoBehaviour 
	{
		[SerializeField]
		private DebugCategoryDisplay _debugCategoryPrefab;

		[SerializeField]
		private DebugButtonDisplay _buttonDisplayPrefab;

		[SerializeField]
		private DebugToggleButtonDisplay _toggleButtonDisplayPrefab;

		[SerializeField]
		private VerticalLayoutGroup _scrollViewContent;

		private Slice _slice;

		private List<DebugCategoryDisplay> _categories = new List<DebugCategoryDisplay>();

		private void Awake()
		{
			// The Slice must be on this same object, because its initialize event drives the whole
			// build.
			_slice = GetComponent<Slice> ();
			_slice.OnInitialize += Slice_OnInitialize;
		}

		private void Slice_OnInitialize ()
		{
			// Only entries on this same GameObject take part; ResizeContent runs after all of them
			// have added their displays.
			DebugEntry[] entries = GetComponents<DebugEntry> ();
			foreach (var item in entries)
			{
				item.SetupCategory (this);
			}

			ResizeContent ();
		}

		public void AddButtonDisplay( string category, string buttonText, Action action )
		{
			// Instantiated without a parent; the category's AddDisplay reparents it.
			DebugButtonDisplay buttonDisplay = Instantiate( _buttonDisplayPrefab );
			buttonDisplay.Build( buttonText, action );
			PutDisplayInCategory( category, buttonDisplay.transform as RectTransform );
		}

		public void AddToggleButtonDisplay( string category, string buttonText, bool initialToggleState, Action<bool> action )
		{
			DebugToggleButtonDisplay toggleButtonDisplay = Instantiate( _toggleButtonDisplayPrefab );
			toggleButtonDisplay.Build( buttonText, initialToggleState, action );
			PutDisplayInCategory( category, toggleButtonDisplay.transform as RectTransform );
		}

		private void PutDisplayInCategory( string category, RectTransform displayRect )
		{
			DebugCategoryDisplay categoryDisplay = GetCategory( category );
			categoryDisplay.AddDisplay( displayRect );
		}

		/// <summary>
		/// Linear search by label text. An unmatched name creates a new category, so a name
		/// differing by one character yields a separate category.
		/// </summary>
		private DebugCategoryDisplay GetCategory( string categoryName )
		{
			foreach( DebugCategoryDisplay cat in _categories )
			{
				if( cat.CategoryName == categoryName )
				{
					return cat;
				}
			}

			return AddNewCategory( categoryName );
		}

		private DebugCategoryDisplay AddNewCategory( string categoryName )
		{
			DebugCategoryDisplay newCat = Instantiate( _debugCategoryPrefab );
			newCat.CategoryName = categoryName;
			// Categories stack in the vertical scroll content in creation order, and scale is
			// reset after reparenting.
			newCat.transform.SetParent( _scrollViewContent.transform );
			newCat.transform.localScale = Vector3.one;

			_categories.Add( newCat );

			return newCat;
		}

		private void ResizeContent()
		{
			float height = 0f;

			foreach( DebugCategoryDisplay cat in _categories )
			{
				// Each category resizes first so its height is current before it is summed.
				// Categories of 200 and 150 with spacing 20 give 390.
				cat.Resize ();

				RectTransform rect = cat.transform as RectTransform;
				height += rect.rect.height + _scrollViewContent.spacing;
			}

			RectTransform scrollViewRect = _scrollViewContent.transform as RectTransform;
			scrollViewRect.sizeDelta = new Vector2( scrollViewRect.sizeDelta.x, height );
		}
	}
}
