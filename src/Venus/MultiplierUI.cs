/*
 * Shows the live score multiplier only in endless levels, subscribing to its changes while the
 * slice is shown and unsubscribing on hide.
 */
using UnityEngine;
using NORLAFEN.Common;
using NORLAFEN.Components.UI;

namespace NORLAFEN.Venus
{
	public class MultiplierUI : MonoBehaviour 
	{
		[SerializeField]
		private Slice _slice;

		[Header("Events and Variables")]
		[SerializeField]
		private FloatVariable _scoreMultiplier;

		[Header("Systems")]
		[SerializeField]
		private MapSystem _mapSystem; // For checking if the level is endless

		[Header("Controls")]
		[SerializeField]
		private GameObject _multiplier;

		[SerializeField]
		private FormattedTextBinder _textBinder;

		private void Awake()
		{
			_slice.OnPrepareShow += Slice_OnPrepareShow;
			_slice.OnPrepareHide += Slice_OnPrepareHide;
		}

		private void Slice_OnPrepareShow()
		{
			// Read on each show, so it reflects the level that is current at that moment.
			bool isEndless = _mapSystem.CurrentLevelConfig.IsEndless;

			_multiplier.SetActive( isEndless );

			if( isEndless )
			{
				_textBinder.SetText( _scoreMultiplier.Value );

				_scoreMultiplier.OnChanged.AddListener( ScoreMultipler_OnChanged );
			}
		}

		private void Slice_OnPrepareHide()
		{
			// The active flag was set from the endless check at show time, so removal matches the
			// earlier subscription.
			if( _multiplier.activeSelf )
			{
				_scoreMultiplier.OnChanged.RemoveListener( ScoreMultipler_OnChanged );
			}
		}

		private void ScoreMultipler_OnChanged( float multiplier )
		{
			_textBinder.SetText( multiplier );
		}
	}
}
