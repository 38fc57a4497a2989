using System.Collections.Generic;
using NORLAFEN.Components.UI;
using UnityEngine;
using UnityEngine.UI;

namespace NORLAFEN.Venus
{
	/// <summary>
	/// Just a script to display star values within a ViewPrefab
	/// </summary>
	public class GoalStarDisplayUI : MonoBehaviour
	{
		[SerializeField]
		private Slice _slice;

		[SerializeField]
		private GameObject _starDisplay;

		[SerializeField]
		private List<Image> _starImages = new List<Image>();

		private void Awake()
		{
			_slice.OnPrepareShow += Slice_OnPrepareShow;
		}

		private void Slice_OnPrepareShow()
		{
			PlayLevelContext playLevelContext = null;
			if (!_slice.NavigationContext.TryGet<PlayLevelContext>(out playLevelContext))
			{
				Debug.LogError("Did'nt find context!", gameObject);
				return;
			}

			LevelInfo levelInfo = playLevelContext.LevelInfo;

			// Early out if this is an endless mode view
			bool isEndless = levelInfo.Config.IsEndless;
			_starDisplay.SetActive(!isEndless);

			if (isEndless)
				return;

			// Locked levels leave the star images untouched, so they keep whatever active state
			// the previous show gave them.
			if (!levelInfo.Locked)
			{
				// Image i shows only when Stars is greater than i, so Stars = 2 turns on images 0
				// and 1 and hides the rest.
				foreach (Image image in _starImages)
				{
					// Only display stars if they have been earned
					image.gameObject.SetActive(levelInfo.Stars > _starImages.IndexOf(image));
				}
			}
		}
	}
}
