/*
 * Starts the selected level when the play button is clicked. The click tries to consume the
 * selected character's energy cost. On success it selects the level from the slice's
 * PlayLevelContext in the map system and runs the rainbow wipe, whose callback raises either the
 * retry event or the normal start event. If the energy cannot be consumed, it opens the refill
 * energy view instead.
 */
using NORLAFEN.Common;
using NORLAFEN.Components.UI;
using UnityEngine;

namespace NORLAFEN.Venus
{
	public class PlayButtonUI : MonoBehaviour
	{
		#region Public Fields

		[SerializeField]
		private Slice _slice;

		#endregion Public Fields

		#region Private Fields

		[Header("Events")]
		[SerializeField]
		private EventChannel _retryLevelStartedEvent;

		[SerializeField]
		private EventChannel _playerStartedSelectedLevelEvent;

		[Header("Systems")]
		[SerializeField]
		private GameDataSystem _gameDataSystem;

		[SerializeField]
		private AccountSystem _accountSystem;

		[SerializeField]
		private EnergySystem _energySystem;

		[SerializeField]
		private MapSystem _mapSystem;

		[SerializeField]
		private RainbowWipeSystem _rainbowWipeSystem;

		[Header("ViewConfigs")]
		[SerializeField]
		private ViewConfig _refillEnergyView;

		[Header("Controls")]
		[SerializeField]
		private NORLAFENButton _playButton;

		#endregion Private Fields

		#region Unity Lifecycle Methods

		private void Awake()
		{
			_playButton.OnClick.AddListener(PlayButton_OnClick);
		}

		#endregion Unity Lifecycle Methods

		#region Private Methods

		/// <summary>
		/// Searches the configured pets for the account's selected character ID. An unknown ID logs
		/// an error and falls back to the first pet in the list.
		/// </summary>
		private CharacterConfig SelectedCharacterConfig
		{
			get
			{
				string name = _accountSystem.Get.SelectedCharacterID;

				foreach(CharacterConfig config in _gameDataSystem.Config.Pets)
				{
					if (config.ID == name)
						return config;
				}

				Debug.LogError($"Unable to a config for the selected character: id='{name}'");
				return _gameDataSystem.Config.Pets[0];
			}
		}

		private void PlayButton_OnClick()
		{
			// The level starts only when ConsumeEnergy returns true; a false result leads to the
			// refill view.
			if (_energySystem.ConsumeEnergy(SelectedCharacterConfig.EnergyCost))
			{
				PlayLevelContext context = _slice.NavigationContext.Get<PlayLevelContext>();
				_mapSystem.SelectLevel(context.LevelInfo.LevelType, context.LevelInfo.LevelIndex);

				// The start event is raised inside the wipe's callback, so it waits for the wipe
				// to invoke it. The log line below runs right away, before that.
				_rainbowWipeSystem.SlideIn(() =>
				{
					Debug.Log($"Raising Play level event");

					if(context.IsRetry)
						_retryLevelStartedEvent.Raise();
					else
						_playerStartedSelectedLevelEvent.Raise();
				});
				Debug.Log($"Starting level type: {context.LevelInfo.LevelType} with index: {context.LevelInfo.LevelIndex}");
			}
			else
			{
				Debug.Log($"Insufficient energy to activate {SelectedCharacterConfig}" + //
					" opening BuyCurrencyPopup", SelectedCharacterConfig);

				_refillEnergyView.NavigateToHere();
			}
		}

		#endregion Private Methods
	}
}
