/*
 * Binds a debug menu button: Build sets the label and routes clicks to the given action, and each
 * further Build call adds another listener.
 */
using System;
using UnityEngine;
using TMPro;
using NORLAFEN.Components.UI;

namespace NORLAFEN.Venus
{
	public class DebugButtonDisplay : MonoBehaviour 
	{
		[SerializeField]
		private TextMeshProUGUI _label;

		[SerializeField]
		private NORLAFENButton _button;

		[SerializeField]
		private RectTransform _rectTransform;

		public void Build( string text, Action action )
		{
			_label.text = text;
			_button.OnClick.AddListener ( () => 
			{
				action();
			});
		}
	}
}
