/*
 * Binds a debug toggle's label, starting state and change callback.
 */
using System;
using UnityEngine;
using TMPro;
using NORLAFEN.Components.UI;

namespace NORLAFEN.Venus
{
	public class DebugToggleButtonDisplay : MonoBehaviour 
	{
		[SerializeField]
		private TextMeshProUGUI _label;

		[SerializeField]
		private ToggleButton _button;

		[SerializeField]
		private RectTransform _rectTransform;

		public void Build( string text, bool initialState, Action<bool> function )
		{
			_label.text = text;
			// The initial state is set before the listener is added, so this assignment never
			// reaches the callback through it.
			_button.ToggleState = initialState;
			_button.OnToggle.AddListener ( ( bool state ) => 
			{
				function(state);
			});
		}
	}
}
