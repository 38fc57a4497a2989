/*
 * Fills the map name, level number and high-score labels just before the slice is shown. The level
 * comes from the slice's PlayLevelContext, and the score and map name come from the map system's
 * current map.
 */
using NORLAFEN.Components.Logging;
using NORLAFEN.Components.UI;
using TMPro;
using UnityEngine;

namespace NORLAFEN.Venus
{
	public class LevelDataDisplayUI : MonoBehaviour
	{
		#region Public Fields

		[SerializeField]
		private Slice _slice;

		#endregion Public Fields

		#region Private Fields

		[Header("Systems")]
		[SerializeField]
		private MapSystem _mapSystem;

		[Header("Controls")]
		[SerializeField]
		private TextMeshProUGUI _mapNameLabel;

		[SerializeField]
		private TextMeshProUGUI _levelNumberLabel;

		[SerializeField]
		private TextMeshProUGUI _levelHighScoreLabel;

		#endregion Private Fields

		#region Unity Lifecycle Methods

		private void Awake()
		{
			_slice.OnPrepareShow += Slice_OnPrepareShow;
		}
		
		#endregion Unity Lifecycle Methods

		#region Private Methods

		private void Slice_OnPrepareShow()
		{
			PlayLevelContext context;
			// Without a PlayLevelContext, nothing is written and the labels keep their previous
			// values.
			if (!_slice.NavigationContext.TryGet(out context))
			{
				Debug.LogError("Unable to fetch needed context", gameObject);
				return;
			}
			LevelInfo levelInfo = context.LevelInfo;

			// The score is the stored progress entry for this level type and index.
			int highScore = _mapSystem.CurrentMapProgress.GetLevel(levelInfo.LevelType, levelInfo.LevelIndex).Score;

			_mapNameLabel.SetText(_mapSystem.CurrentMapConfig.ID);
			_levelNumberLabel.text = levelInfo.LevelTypeAndNumber;
			_levelHighScoreLabel.SetText($"{highScore}");
		}

		#endregion Private Methods
	}
}
