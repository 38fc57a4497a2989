using NORLAFEN.Common;
using NORLAFEN.Components.UI;
using UnityEngine;

namespace Venus.Start
{
	/// <summary>
	/// What the scene file's persistent calls on a button of a slice prefab do (runtime listeners are not copied with
	/// a prefab): go to that view, then raise these event channels (what they start may show a view of its own).
	/// </summary>
	public class SceneButton : MonoBehaviour
	{
		[SerializeField] private NORLAFENButton _button = null;
		[SerializeField] private EventChannel[] _raise = null;
		[SerializeField] private ViewConfig _goTo = null;

		private void Awake()
		{
			_button.OnClick.AddListener(() =>
			{
				if (_goTo != null)
				{
					_goTo.NavigateToHere();
				}
				foreach (var channel in _raise)
				{
					channel.Raise();
				}
			});
		}
	}
}
