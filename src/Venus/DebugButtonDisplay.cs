/*
 * Sets a debug button's label and adds a click listener that runs the given action; each Build
 * call stacks another listener.
 */
using System;
using TMPro;

using NORLAFEN.Components.UI;

using UnityEngine;

namespace NORLAFEN.Venus
{
	public class DebugButtonDisplay : MonoBehaviour
	{
		[SerializeField] private TextMeshProUGUI _label = default;
		[SerializeField] private NORLAFENButton _button = default;
		[SerializeField] private RectTransform _rectTransform = default;

		public void Build(string text, Action function)
		{
			_label.text = text;
			// The lambda wraps the action so it fits the button's click event, and a null action
			// would throw only when clicked.
			_button.OnClick.AddListener(() => function());
		}
	}
}
